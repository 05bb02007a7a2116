namespace DrabeNex.DccApp.Views.Settings
{
    partial class CTLServerWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ccbWindow = new System.Windows.Forms.CheckBox();
            SuspendLayout();
            // 
            // ccbWindow
            // 
            ccbWindow.AutoSize = true;
            ccbWindow.Location = new System.Drawing.Point(28, 30);
            ccbWindow.Name = "ccbWindow";
            ccbWindow.Size = new System.Drawing.Size(135, 21);
            ccbWindow.TabIndex = 0;
            ccbWindow.Text = "不显示服务运行窗口";
            ccbWindow.UseVisualStyleBackColor = true;
            // 
            // CTLServerWindow
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(ccbWindow);
            Name = "CTLServerWindow";
            Size = new System.Drawing.Size(392, 150);
            Load += CTLServerWindow_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.CheckBox ccbWindow;
    }
}

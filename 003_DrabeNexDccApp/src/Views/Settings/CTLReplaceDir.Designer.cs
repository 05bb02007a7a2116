namespace DrabeNex.DccApp.Views.Settings
{
    partial class CTLReplaceDir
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
            btnSelect = new System.Windows.Forms.Button();
            tb_DCReplaceDir = new System.Windows.Forms.TextBox();
            fbd_DCReplaceDir = new System.Windows.Forms.FolderBrowserDialog();
            label3 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // btnSelect
            // 
            btnSelect.Location = new System.Drawing.Point(408, 22);
            btnSelect.Name = "btnSelect";
            btnSelect.Size = new System.Drawing.Size(75, 23);
            btnSelect.TabIndex = 3;
            btnSelect.Text = "选择";
            btnSelect.UseVisualStyleBackColor = true;
            btnSelect.Click += btnSelect_Click;
            // 
            // tb_DCReplaceDir
            // 
            tb_DCReplaceDir.Location = new System.Drawing.Point(12, 22);
            tb_DCReplaceDir.Name = "tb_DCReplaceDir";
            tb_DCReplaceDir.Size = new System.Drawing.Size(390, 23);
            tb_DCReplaceDir.TabIndex = 2;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            label3.Location = new System.Drawing.Point(12, 68);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(332, 17);
            label3.TabIndex = 7;
            label3.Text = "各类需要替换工作使用的交替目录，该目录中一般会长期存储";
            // 
            // CTLReplaceDir
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label3);
            Controls.Add(btnSelect);
            Controls.Add(tb_DCReplaceDir);
            Name = "CTLReplaceDir";
            Size = new System.Drawing.Size(512, 459);
            Load += CTLReplaceDir_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.TextBox tb_DCReplaceDir;
        private System.Windows.Forms.FolderBrowserDialog fbd_DCReplaceDir;
        private System.Windows.Forms.Label label3;
    }
}

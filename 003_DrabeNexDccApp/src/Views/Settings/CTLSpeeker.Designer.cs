namespace DrabeNex.DccApp.Views.Settings
{
    partial class CTLSpeeker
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
            cckVoice = new System.Windows.Forms.CheckBox();
            cbbProvider = new System.Windows.Forms.ComboBox();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            btnSave = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // cckVoice
            // 
            cckVoice.AutoSize = true;
            cckVoice.Location = new System.Drawing.Point(80, 22);
            cckVoice.Name = "cckVoice";
            cckVoice.Size = new System.Drawing.Size(51, 21);
            cckVoice.TabIndex = 0;
            cckVoice.Text = "启用";
            cckVoice.UseVisualStyleBackColor = true;
            // 
            // cbbProvider
            // 
            cbbProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbbProvider.FormattingEnabled = true;
            cbbProvider.Location = new System.Drawing.Point(80, 49);
            cbbProvider.Name = "cbbProvider";
            cbbProvider.Size = new System.Drawing.Size(220, 25);
            cbbProvider.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(18, 22);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(56, 17);
            label2.TabIndex = 3;
            label2.Text = "语音功能";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(18, 52);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(56, 17);
            label1.TabIndex = 4;
            label1.Text = "语音引擎";
            // 
            // btnSave
            // 
            btnSave.Location = new System.Drawing.Point(80, 92);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.TabIndex = 11;
            btnSave.Text = "保存";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // CTLSpeeker
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(btnSave);
            Controls.Add(label1);
            Controls.Add(label2);
            Controls.Add(cbbProvider);
            Controls.Add(cckVoice);
            Name = "CTLSpeeker";
            Size = new System.Drawing.Size(411, 445);
            Load += CTLSpeeker_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.CheckBox cckVoice;
        private System.Windows.Forms.ComboBox cbbProvider;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSave;
    }
}

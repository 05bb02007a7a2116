namespace DrabeNex.DccApp.Views.Settings.CTLFaskKeyLib
{
    partial class CTLFaskKeyFrm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.ComboBox cbbEnabled;
        private System.Windows.Forms.ComboBox cbbpk;
        private System.Windows.Forms.ComboBox cbbsk;
        private System.Windows.Forms.Label txtName;
        private System.Windows.Forms.Label txtCode;
        private System.Windows.Forms.Label label5;
        private AntdUI.PageHeader pageHeader1;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.cbbEnabled = new System.Windows.Forms.ComboBox();
            this.cbbpk = new System.Windows.Forms.ComboBox();
            this.cbbsk = new System.Windows.Forms.ComboBox();
            this.txtName = new System.Windows.Forms.Label();
            this.txtCode = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            pageHeader1 = new AntdUI.PageHeader();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(31, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 17);
            this.label3.TabIndex = 14;
            this.label3.Text = "功能名称";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(43, 152);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 17);
            this.label2.TabIndex = 16;
            this.label2.Text = "快捷键";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(55, 191);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 17);
            this.label4.TabIndex = 17;
            this.label4.Text = "状态";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(295, 226);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 33);
            this.btnSave.TabIndex = 18;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // cbbEnabled
            // 
            this.cbbEnabled.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbEnabled.FormattingEnabled = true;
            this.cbbEnabled.Location = new System.Drawing.Point(109, 187);
            this.cbbEnabled.Name = "cbbEnabled";
            this.cbbEnabled.Size = new System.Drawing.Size(114, 25);
            this.cbbEnabled.TabIndex = 20;
            // 
            // cbbpk
            // 
            this.cbbpk.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbpk.FormattingEnabled = true;
            this.cbbpk.Location = new System.Drawing.Point(109, 148);
            this.cbbpk.Name = "cbbpk";
            this.cbbpk.Size = new System.Drawing.Size(114, 25);
            this.cbbpk.TabIndex = 21;
            // 
            // cbbsk
            // 
            this.cbbsk.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbsk.FormattingEnabled = true;
            this.cbbsk.Location = new System.Drawing.Point(246, 148);
            this.cbbsk.Name = "cbbsk";
            this.cbbsk.Size = new System.Drawing.Size(124, 25);
            this.cbbsk.TabIndex = 22;
            // 
            // txtName
            // 
            this.txtName.AutoSize = true;
            this.txtName.Location = new System.Drawing.Point(109, 74);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(17, 17);
            this.txtName.TabIndex = 23;
            this.txtName.Text = "...";
            // 
            // txtCode
            // 
            this.txtCode.AutoSize = true;
            this.txtCode.Location = new System.Drawing.Point(109, 113);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(17, 17);
            this.txtCode.TabIndex = 25;
            this.txtCode.Text = "...";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(31, 113);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(56, 17);
            this.label5.TabIndex = 24;
            this.label5.Text = "功能代码";
            // 
            // pageHeader1
            // 
            pageHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            pageHeader1.Location = new System.Drawing.Point(0, 0);
            pageHeader1.MaximizeBox = false;
            pageHeader1.MinimizeBox = false;
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.Size = new System.Drawing.Size(423, 34);
            pageHeader1.TabIndex = 26;
            pageHeader1.Text = "设置快捷键";
            // 
            // CTLFaskKeyFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(423, 299);
            this.Controls.Add(pageHeader1);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.cbbsk);
            this.Controls.Add(this.cbbpk);
            this.Controls.Add(this.cbbEnabled);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CTLFaskKeyFrm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "设置快捷键";
            this.Load += new System.EventHandler(this.CTLFaskKeyFrm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}

namespace DrabeNex.DccService
{
    partial class UserInfoForm : AntdUI.Window
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.pageHeader1 = new AntdUI.PageHeader();
            this.btnInfo = new AntdUI.Button();
            this.btnModifyPwd = new AntdUI.Button();
            ((System.ComponentModel.ISupportInitialize)(this.webBrowser)).BeginInit();
            this.pageHeader1.SuspendLayout();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.AllowExternalDrop = true;
            this.webBrowser.CreationProperties = null;
            this.webBrowser.DefaultBackgroundColor = System.Drawing.Color.White;
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 34);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(946, 510);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.ZoomFactor = 1D;
            // 
            // pageHeader1
            // 
            this.pageHeader1.Controls.Add(this.btnInfo);
            this.pageHeader1.Controls.Add(this.btnModifyPwd);
            this.pageHeader1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pageHeader1.Location = new System.Drawing.Point(0, 0);
            this.pageHeader1.Name = "pageHeader1";
            this.pageHeader1.ShowButton = true;
            this.pageHeader1.Size = new System.Drawing.Size(946, 34);
            this.pageHeader1.TabIndex = 5;
            this.pageHeader1.Text = "我的";
            // 
            // btnInfo
            // 
            this.btnInfo.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnInfo.DisplayStyle = AntdUI.TButtonDisplayStyle.Image;
            this.btnInfo.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnInfo.Ghost = true;
            this.btnInfo.IconRatio = 1F;
            this.btnInfo.IconSvg = "InfoCircleOutlined";
            this.btnInfo.Location = new System.Drawing.Point(730, 0);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new System.Drawing.Size(36, 34);
            this.btnInfo.TabIndex = 4;
            this.btnInfo.Text = "个人信息";
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // btnModifyPwd
            // 
            this.btnModifyPwd.AutoSizeMode = AntdUI.TAutoSize.Width;
            this.btnModifyPwd.DisplayStyle = AntdUI.TButtonDisplayStyle.Image;
            this.btnModifyPwd.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnModifyPwd.Ghost = true;
            this.btnModifyPwd.IconRatio = 1F;
            this.btnModifyPwd.IconSvg = "LockOutlined";
            this.btnModifyPwd.Location = new System.Drawing.Point(766, 0);
            this.btnModifyPwd.Name = "btnModifyPwd";
            this.btnModifyPwd.Size = new System.Drawing.Size(36, 34);
            this.btnModifyPwd.TabIndex = 3;
            this.btnModifyPwd.Text = "修改密码";
            this.btnModifyPwd.Click += new System.EventHandler(this.btnModifyPwd_Click);
            // 
            // UserInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(946, 544);
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.pageHeader1);
            this.MaximizeBox = false;
            this.Name = "UserInfoForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "我的";
            this.Load += new System.EventHandler(this.UserInfoForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.webBrowser)).EndInit();
            this.pageHeader1.ResumeLayout(false);
            this.pageHeader1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private Microsoft.Web.WebView2.WinForms.WebView2 webBrowser;
        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Button btnInfo;
        private AntdUI.Button btnModifyPwd;
    }
}

namespace DrabeNex.DccApp.Views.Tools
{
    partial class NetFileFrm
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
            pageHeader1 = new AntdUI.PageHeader();
            progressBar = new AntdUI.Progress();
            txtUrl = new AntdUI.Input();
            btnDownload = new System.Windows.Forms.Button();
            pageHeader1.SuspendLayout();
            SuspendLayout();
            // 
            // pageHeader1
            // 
            pageHeader1.Controls.Add(progressBar);
            pageHeader1.Dock = DockStyle.Top;
            pageHeader1.Location = new Point(5, 5);
            pageHeader1.MaximizeBox = false;
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.Size = new Size(476, 23);
            pageHeader1.TabIndex = 53;
            pageHeader1.Text = "网络文件地址";
            // 
            // progressBar
            // 
            progressBar.Dock = DockStyle.Right;
            progressBar.Location = new Point(235, 0);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(145, 23);
            progressBar.TabIndex = 18;
            progressBar.Text = "执行进度";
            progressBar.Visible = false;
            // 
            // txtUrl
            // 
            txtUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtUrl.Location = new Point(5, 48);
            txtUrl.Name = "txtUrl";
            txtUrl.PlaceholderText = "http://";
            txtUrl.Size = new Size(455, 41);
            txtUrl.TabIndex = 54;
            // 
            // btnDownload
            // 
            btnDownload.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btnDownload.Location = new Point(188, 108);
            btnDownload.Name = "btnDownload";
            btnDownload.Size = new Size(75, 30);
            btnDownload.TabIndex = 55;
            btnDownload.Text = "下载";
            btnDownload.UseVisualStyleBackColor = true;
            btnDownload.Click += btnDownload_Click;
            // 
            // NetFileFrm
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(486, 213);
            Controls.Add(btnDownload);
            Controls.Add(txtUrl);
            Controls.Add(pageHeader1);
            MaximizeBox = false;
            MaximumSize = new Size(486, 213);
            MinimizeBox = false;
            MinimumSize = new Size(486, 213);
            Name = "NetFileFrm";
            Padding = new Padding(5);
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "网络文件地址";
            Load += NetFileFrm_Load;
            pageHeader1.ResumeLayout(false);
            ResumeLayout(false);
        }

        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Input txtUrl;
        private System.Windows.Forms.Button btnDownload;
        private AntdUI.Progress progressBar;
    }
}

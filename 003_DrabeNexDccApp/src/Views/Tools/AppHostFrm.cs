/*
 * Shows one app described by an AppDto in a maximized window. A page header with previous and next
 * buttons sits at the top, and a WebViewApp added on load fills the rest. The address joins the
 * app's base URL, prefixed with the main app address when it is relative, with its home page. The
 * header buttons forward to whichever WebViewApp the form holds.
 */
using DrabeNex.DccCore.Extensions;
using DrabeNex.DccShare;
using System;
using System.Text.Json;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Views.Tools
{
    /// <summary>
    /// 外观应用容器窗体
    /// </summary>
    public class AppHostFrm : AntdUI.Window
    {
        private AppDto _app;
        private string _mainAppUri;
        private System.ComponentModel.IContainer components;
        private AntdUI.PageHeader pageHeader1;
        private AntdUI.Button btnPrev;
        private AntdUI.Button btnNext;

        public AppHostFrm(AppDto app, string mainAppUri)
        {
            _app = app;
            if (_app.Width.HasValue && _app.Height.HasValue)
            {
                this.Width = _app.Width.Value;
                this.Height = _app.Height.Value;
            }

            _mainAppUri = mainAppUri;
            if (string.IsNullOrEmpty(_mainAppUri))
            {
                // Used when no main address is given, so relative base URLs still get a prefix.
                _mainAppUri = "http://localhost:5106";
            }
            InitializeComponent();

            this.Text = _app.AppName;
        }

        public AppDto App { get { return _app;} }

        private void AppHostFrm_Load(object sender, EventArgs e)
        {
            // 1. 创建 WebView2 控件
            var webView = new Home.WebViewApp();
            // 2. 设置绝对路径
            var uri = _app.BaseUrl;
            if (!uri.StartsWith("http"))
            {
                uri = _mainAppUri + _app.BaseUrl;
            }
            webView.Dock = DockStyle.Fill;

            // 3. 添加到控件集合
            this.Controls.Add(webView);
            // Index 0 makes the header dock first, so the fill-docked browser takes the space
            // below the header rather than sitting under it.
            this.Controls.SetChildIndex(webView, 0);
            webView.Show();
            // 4. 导航到目标页面
            webView.OpenWeb($"{uri}{_app.HomePage}");
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            //调用当前/下一条数据
            foreach (Control item in this.Controls)
            {
                // Only the first WebViewApp found gets the call. Before Load adds one, the click
                // does nothing.
                var element = item as Home.WebViewApp;
                if (element != null)
                {
                    element.Next();
                    break;
                }
            }
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            //调用当前/上一条数据
            foreach (Control item in this.Controls)
            {
                // Same search as btnNext_Click, but it moves back with Prev.
                var element = item as Home.WebViewApp;
                if (element != null)
                {
                    element.Prev();
                    break;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pageHeader1 = new AntdUI.PageHeader();
            btnPrev = new AntdUI.Button();
            btnNext = new AntdUI.Button();
            pageHeader1.SuspendLayout();
            SuspendLayout();
            // 
            // pageHeader1
            // 
            pageHeader1.Controls.Add(btnPrev);
            pageHeader1.Controls.Add(btnNext);
            pageHeader1.Dock = DockStyle.Top;
            pageHeader1.Location = new System.Drawing.Point(0, 0);
            pageHeader1.Name = "pageHeader1";
            pageHeader1.ShowButton = true;
            pageHeader1.ShowIcon = true;
            pageHeader1.Size = new System.Drawing.Size(800, 34);
            pageHeader1.TabIndex = 3;
            pageHeader1.Text = "应用";
            // 
            // btnPrev
            // 
            btnPrev.AutoSizeMode = AntdUI.TAutoSize.Width;
            btnPrev.DisplayStyle = AntdUI.TButtonDisplayStyle.Image;
            btnPrev.Dock = DockStyle.Right;
            btnPrev.Ghost = true;
            btnPrev.IconRatio = 1F;
            btnPrev.IconSvg = "ArrowLeftOutlined";
            btnPrev.Location = new System.Drawing.Point(584, 0);
            btnPrev.Name = "btnPrev";
            btnPrev.Size = new System.Drawing.Size(36, 34);
            btnPrev.TabIndex = 1;
            btnPrev.Text = "前一个";
            btnPrev.Click += btnPrev_Click;
            // 
            // btnNext
            // 
            btnNext.AutoSizeMode = AntdUI.TAutoSize.Width;
            btnNext.DisplayStyle = AntdUI.TButtonDisplayStyle.Image;
            btnNext.Dock = DockStyle.Right;
            btnNext.Ghost = true;
            btnNext.IconRatio = 1F;
            btnNext.IconSvg = "ArrowRightOutlined";
            btnNext.Location = new System.Drawing.Point(620, 0);
            btnNext.Name = "btnNext";
            btnNext.Size = new System.Drawing.Size(36, 34);
            btnNext.TabIndex = 0;
            btnNext.Text = "后一个";
            btnNext.Click += btnNext_Click;
            // 
            // AppHostFrm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 450);
            Controls.Add(pageHeader1);
            Name = "AppHostFrm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "应用";
            WindowState = FormWindowState.Maximized;
            Load += AppHostFrm_Load;
            pageHeader1.ResumeLayout(false);
            pageHeader1.PerformLayout();
            ResumeLayout(false);
        }
    }
}

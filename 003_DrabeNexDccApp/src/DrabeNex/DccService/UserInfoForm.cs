/*
 * Shows the web application's personal-information page in a WebView2 control and lets header
 * buttons switch to the password page. On load, the control is set up once with the shared
 * environment, a host object is exposed to page scripts, dev tools and zoom are turned off, and
 * the default page opens. Button handlers wait on an event that setup sets, then navigate on the
 * UI thread. Disposal detaches the host object before releasing the control.
 */
using Microsoft.Web.WebView2.WinForms;
using DrabeNex.DccApp;
using DrabeNex.DccCore.Logs;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DrabeNex.DccService
{
    public partial class UserInfoForm : AntdUI.Window
    {
        /// <summary>
        /// _are stays unset until setup finishes or fails, or the form is disposed, so clicks made
        /// earlier wait instead of navigating a null CoreWebView2.
        /// </summary>
        bool _isInitialized = false; ManualResetEventSlim _are = new ManualResetEventSlim(false);
        string _mainAppUri = "";
        public UserInfoForm(string mainAppUri)
        {
            _mainAppUri = mainAppUri;
            InitializeComponent();
        }

        private async void UserInfoForm_Load(object sender, EventArgs e)
        {
            await InitializeWebView2Async();
        }

        private async Task InitializeWebView2Async()
        {
            // Skips setup once it has completed.
            if (_isInitialized)
                return;

            try
            {
                // 使用全局环境初始化 WebView2
                await webBrowser.EnsureCoreWebView2Async(SELBETROEnviroment.WebView2Environment);

                // 注入 JavaScript 对象
                webBrowser.CoreWebView2.AddHostObjectToScript("hostObject", new UserInfoHostObject(this));

                // 浏览器设置
                webBrowser.CoreWebView2.Settings.AreDevToolsEnabled = false;
                webBrowser.CoreWebView2.Settings.IsZoomControlEnabled = false;

                _isInitialized = true;
                webBrowser.Visible = true;

                // 加载默认 URL
                webBrowser.CoreWebView2.Navigate(_mainAppUri + "/Home/PersonalInfo");

                // Set last, so waiting click handlers find _isInitialized true and the first page
                // already requested.
                _are.Set();
            }
            catch (Exception ex)
            {
                _are.Set();
                MessageBox.Show("初始化失败: " + ex.Message, "温馨提醒");
            }
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            Task.Run(() =>
            {
                // Blocks a pool thread rather than the UI thread until setup signals; Invoke then
                // runs Navigate on the UI thread that owns the control.
                _are.Wait();
                Invoke(new Action(() =>
                {
                    if (_isInitialized && webBrowser.CoreWebView2 != null)
                    {
                        webBrowser.CoreWebView2.Navigate(_mainAppUri + "/Home/PersonalInfo");
                    }
                }));
            });
        }

        private void btnModifyPwd_Click(object sender, EventArgs e)
        {
            Task.Run(() =>
            {
                _are.Wait();
                Invoke(new Action(() =>
                {
                    if (_isInitialized && webBrowser.CoreWebView2 != null)
                    {
                        webBrowser.CoreWebView2.Navigate(_mainAppUri + "/Home/ModifyPassword");
                    }
                }));
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _are.Set();
                components?.Dispose();

                // 清理 CoreWebView2 对象
                try
                {
                    // The host object is removed before the control is disposed; errors are only
                    // logged, so base disposal still runs.
                    webBrowser?.CoreWebView2?.RemoveHostObjectFromScript("hostObject");
                    webBrowser?.Dispose();
                }
                catch (Exception e)
                {
                    LogHelper.Warn(e, "关闭 CoreWebView2 时出错");
                }
            }

            base.Dispose(disposing);
        }
    }
}

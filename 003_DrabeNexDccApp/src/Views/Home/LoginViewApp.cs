/*
 * Hosts the sign-in web page in WebView2 and turns the page's token reply into a signed-in state.
 * OpenLoginWeb sets up the browser once, exposes a host object to script and navigates to the
 * login page. The NavigationStarting handler keeps that object reachable only from the login
 * page's origin. When the page calls ReceiveData, the token is stored globally and the current
 * success callback runs on the UI thread. ClearData, Logout, Reload and ResizeWeb do nothing until
 * the core browser exists.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using DrabeNex.DccApp.Views.Shared;
using System;
using System.Drawing;
using System.Windows.Forms;
using DrabeNex.DccCore.Logs;
using System.Threading.Tasks;
using DrabeNex.DccCore.Extensions;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Views.Home
{
    public partial class LoginViewApp : ShareLayer
    {
        /// <summary>
        /// This flag is set only after setup succeeds, so a failed setup is tried again on the next
        /// OpenLoginWeb call.
        /// </summary>
        private bool _isInitialized = false;

        private Action? _loginSuccess;

        private LoginWebAppHostObject? _hostObject;

        /// <summary>
        /// Holds the scheme, host and port of the login address, which NavigationStarting compares
        /// against every navigation.
        /// </summary>
        private string? _loginOrigin;

        public LoginViewApp(Action loginSuccess)
        {
            _loginSuccess = loginSuccess;
            InitializeComponent();
            webBrowser.Dock = DockStyle.Fill;
        }



        public async Task ResizeWeb()
        {
            // 检查 WebView2 运行时
            if (IsWebView2Installed())
            {
                if (webBrowser.CoreWebView2 != null)
                {
                    await webBrowser.CoreWebView2.ExecuteScriptAsync("window.dispatchEvent(new Event('resize'));");
                }
            }
        }

        public async void ClearData()
        {
            if (IsWebView2Installed())
            {
                if (webBrowser.CoreWebView2 != null)
                {
                    await webBrowser.CoreWebView2.Profile.ClearBrowsingDataAsync();
                }
            }
        }


        public void LoginSuccess()
        {
            // Runs whichever callback was set last, by the constructor or by ResetLoginSuccess.
            _loginSuccess();
        }

        public void Logout()
        {
            if (IsWebView2Installed())
            {
                if (webBrowser.CoreWebView2 != null)
                {
                    // Only cookies are removed here; cached data and storage stay until ClearData.
                    webBrowser.CoreWebView2?.CookieManager.DeleteAllCookies();
                }
            }
        }

        public async void OpenLoginWeb(string mainAppUri)
        {
            // 检查 WebView2 运行时
            if (!IsWebView2Installed())
            {
                this.Controls.Clear();
                var label = new Label()
                {
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.MiddleCenter,
                    Font = new Font("Microsoft YaHei", 12, FontStyle.Regular),
                    ForeColor = Color.Gray,
                    Text = "请安装 WebView2 组件",
                    Visible = true
                };
                this.Controls.Add(label);
                return;
            }
            if (string.IsNullOrWhiteSpace(mainAppUri))
            {
                // The fallback is the service on this machine; it also feeds _loginOrigin.
                mainAppUri = "http://localhost:5106";
            }
            _loginOrigin = GetOrigin(mainAppUri);
            if (!_isInitialized)
            {
                // The work is sent back to the UI thread, and the returned task is awaited.
                // Navigation below therefore starts only after setup has finished or failed.
                await Task.Run(async () =>
                {
                    // UI操作需要切换回主线程
                    await (Task)this.Invoke(new Func<Task>(async () =>
                    {
                        try
                        {
                            await webBrowser.EnsureCoreWebView2Async(SELBETROEnviroment.WebView2Environment);
                            _hostObject = new LoginWebAppHostObject(this);
                            // The host object is added here for the first page. After that,
                            // NavigationStarting adds it again or removes it on each navigation.
                            webBrowser.CoreWebView2.AddHostObjectToScript("hostObject", _hostObject);
                            webBrowser.CoreWebView2.NavigationStarting += CoreWebView2_NavigationStarting;

                            // Registered before any navigation, so every document created
                            // afterwards sees the flag.
                            await webBrowser.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync("window.isWebView2 = true;");

                            _isInitialized = true;
                            webBrowser.Visible = true;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex, "初始化失败");
                            MessageBox.Show("初始化失败: " + ex.Message, "温馨提醒");
                        }
                    }));
                });
            }

            // If setup failed, CoreWebView2 is null and the conditional call skips navigation
            // after the error message. The server URI is passed to the page as the host query
            // parameter.
            webBrowser.CoreWebView2?.Navigate(mainAppUri + "/Home/Login?host=" + SELBETROEnviroment.MainConfig.RFServerUri);
        }

        public void Reload()
        {
            if (IsWebView2Installed())
            {
                if (webBrowser.CoreWebView2 != null)
                {
                    // Navigates again to the current Source after passing it through AppendTick,
                    // instead of calling the browser's own reload.
                    var url = webBrowser.Source.ToString().AppendTick();
                    webBrowser.CoreWebView2.Navigate(url);
                }
            }
        }

        public void ResetLoginSuccess(Action loginSuccess)
        {
            _loginSuccess = loginSuccess;
        }

        private void CoreWebView2_NavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs e)
        {
            var core = webBrowser.CoreWebView2;
            if (core == null || _hostObject == null)
            {
                return;
            }
            var origin = GetOrigin(e.Uri);
            if (origin != null && string.Equals(origin, _loginOrigin, StringComparison.OrdinalIgnoreCase))
            {
                core.AddHostObjectToScript("hostObject", _hostObject);
            }
            else
            {
                core.RemoveHostObjectFromScript("hostObject");
            }
        }

        private static string? GetOrigin(string? uri)
        {
            return Uri.TryCreate(uri, UriKind.Absolute, out var parsed) ? parsed.GetLeftPart(UriPartial.Authority) : null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DrabeNex.DccCore.Logs.LogHelper.Info("LoginViewApp: 开始释放资源");
                _loginSuccess = null;
                // 先释放 component 容器（包装的非 Control 资源）
                if (components != null)
                {
                    components.Dispose();
                }
                // 再尝试直接释放 WebView2 控件，但捕获可能的异常以避免未处理异常记录
                try
                {
                    // Exceptions thrown while disposing the browser are logged and swallowed, so
                    // base.Dispose still runs.
                    webBrowser?.Dispose();
                }
                catch (Exception ex)
                {
                    DrabeNex.DccCore.Logs.LogHelper.Warn(ex, "LoginViewApp: 释放 webBrowser 时发生异常，忽略");
                }
                DrabeNex.DccCore.Logs.LogHelper.Info("LoginViewApp: 资源释放完成");
            }
            base.Dispose(disposing);
        }
    }

    // C# 宿主对象类（JavaScript 调用的对象）
    // WebView2 hands only COM-visible objects to page script (AddHostObjectToScript).
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class LoginWebAppHostObject
    {
        private readonly LoginViewApp _form;

        public LoginWebAppHostObject(LoginViewApp form)
        {
            this._form = form;
        }

        // 提供给 JavaScript 调用的参数方法
        public string ShowMessage(string message)
        {
            _form.Invoke(new MethodInvoker(() =>
            {
            }));

            return $"C#已收到消息: {message} (处理时间: {System.DateTime.Now:HH:mm:ss})";
        }

        public void ReceiveData(string data)
        {
            // On the UI thread, the JSON is parsed into an AccessToken that replaces the global
            // token. The user ID is set to an empty string when the token or its UserId is null,
            // and then the login callback runs.
            _form.Invoke(new MethodInvoker(() =>
            {
                var accessToken = JsonHelper.ToObject<AccessToken>(data);
                SELBETROEnviroment.AccessToken = accessToken;
                DrabeNex.DccCore.TemporaryData.Instance.UserID = SELBETROEnviroment.AccessToken?.UserId ?? "";
                _form.LoginSuccess();
            }));
        }

        public string ProcessData(string data)
        {
            _form.Invoke(new MethodInvoker(() =>
            {
            }));

            // For example, "ab" returns "AB" with length 2. ToUpper uses the current culture.
            return $"处理结果: {data.ToUpper()} (长度: {data.Length})";
        }
    }
}

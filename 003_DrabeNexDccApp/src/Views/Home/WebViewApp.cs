/*
 * Hosts a WebView2 browser in a user control. The browser core is created on the first OpenWeb
 * call, which also registers the host object and a page marker and then navigates. When the core
 * is created, handlers are wired for top-level navigation, frame navigation and web messages.
 * Those handlers store the kind of page shown in states and raise OnDCCToolButtonsChange, so the
 * host can turn its toolbar buttons on or off. The other methods act on the core that OpenWeb
 * creates, and most of them return early while it is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using DrabeNex.DccApp.Views.Shared;
using DrabeNex.DccCore;
using DrabeNex.DccCore.Extensions;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccApp.Views.Home;

/// <summary>
/// Its own VisibleChanged handler raises the stored toolbar state again, so a host that shows this
/// control again gets the current buttons.
/// </summary>
public class WebViewApp : ShareLayer
{
    /// <summary>
    /// 是否初始化
    /// </summary>
    private bool _isInitialized = false;
    /// <summary>
    /// Item1 is the page kind last seen and Item2 a list of flags; listeners get true when any flag
    /// is true. An empty list, set at every top-level navigation, reports false, and the
    /// single-true lists for project pages report true. It is null until the first navigation, and
    /// the handlers raise nothing while it is null.
    /// </summary>
    private Tuple<UrlType, List<bool>> states;
    private IContainer components;
    /// <summary>
    /// May fire several times for one page load with the same values, from NavigationCompleted,
    /// DOMContentLoaded and the per-frame handlers.
    /// </summary>
    public event OnDCCToolStateChange OnDCCToolButtonsChange;
    private WebView2 webBrowser;

    public WebViewApp()
    {
        InitializeComponent();
        webBrowser.Dock = DockStyle.Fill;
        webBrowser.TabStop = false;
        // Subscribed before any EnsureCoreWebView2Async call, so the handlers are in place when
        // the core is created.
        webBrowser.CoreWebView2InitializationCompleted += WebBrowser_CoreWebView2InitializationCompleted;
        VisibleChanged += WebViewApp_VisibleChanged;
    }

    /// <summary>
    /// Clears only the profile's disk cache and leaves cookies alone (Logout removes those). Any
    /// exception, including a core that has not been created yet, is shown in a message box instead
    /// of being thrown.
    /// </summary>
    public async Task ClearData()
    {
        try
        {
            await webBrowser.CoreWebView2.Profile.ClearBrowsingDataAsync(CoreWebView2BrowsingDataKinds.DiskCache);
        }
        catch (Exception ex)
        {
            MessageBox.Show("清理缓存失败: " + ex.Message);
        }
    }

    public WebView2 GetWebBrowser()
    {
        return webBrowser;
    }

    /// <summary>
    /// Deletes every cookie in the profile, which ends sessions kept in cookies. Returns quietly if
    /// IsWebView2Installed is false or the core does not exist yet.
    /// </summary>
    public void Logout()
    {
        if (!IsWebView2Installed())
        {
            return;
        }

        if (webBrowser.CoreWebView2 == null)
        {
            return;
        }

        webBrowser.CoreWebView2.CookieManager.DeleteAllCookies();
    }

    public void Next()
    {
        if (!IsWebView2Installed())
        {
            return;
        }

        if (webBrowser.CoreWebView2 == null)
        {
            return;
        }

        if (webBrowser.CoreWebView2.CanGoForward)
        {
            webBrowser.CoreWebView2.GoForward();
        }
    }

    /// <summary>
    /// Creating the core and navigating happen in one call; an empty uri only creates the core. If
    /// IsWebView2Installed is false, the browser is removed from Controls and a notice label takes
    /// its place.
    /// </summary>
    public async void OpenWeb(string uri)
    {
        if (!IsWebView2Installed())
        {
            Controls.Clear();
            Label label = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Regular),
                ForeColor = System.Drawing.Color.Gray,
                Text = "请安装 WebView2 组件",
                Visible = true
            };
            Controls.Add(label);
            return;
        }

        if (!_isInitialized)
        {
            await Task.Run(async () =>
            {
                // Invoke runs the lambda on the UI thread, which WebView2 needs, and returns its
                // Task. Awaiting that Task makes the navigation below wait until setup has
                // finished or failed.
                await (Task)Invoke(new Func<Task>(async () =>
                {
                    try
                    {
                        // Uses the environment from SELBETROEnviroment, so the profile and options
                        // come from that shared environment.
                        await webBrowser.EnsureCoreWebView2Async(SELBETROEnviroment.WebView2Environment);

                        // Page script reaches WebAppHostObject through
                        // chrome.webview.hostObjects.hostObject.
                        webBrowser.CoreWebView2.AddHostObjectToScript("hostObject", new WebAppHostObject(this));
                        // Runs before each new document's own scripts, so page code can tell it is
                        // hosted in this control.
                        await webBrowser.CoreWebView2.AddScriptToExecuteOnDocumentCreatedAsync("window.isWebView2 = true;");
                        // Set only after every setup step succeeds; if setup fails it stays false
                        // and the next OpenWeb call tries again.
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
        // After a failed setup CoreWebView2 can still be null, so navigation is skipped.
        if (webBrowser.CoreWebView2 != null && !string.IsNullOrEmpty(uri))
        {
            webBrowser.CoreWebView2.Navigate(uri);
        }
    }

    public void Prev()
    {
        if (!IsWebView2Installed())
        {
            return;
        }

        if (webBrowser.CoreWebView2 == null)
        {
            return;
        }

        if (webBrowser.CoreWebView2.CanGoBack)
        {
            webBrowser.CoreWebView2.GoBack();
        }
    }

    /// <summary>
    /// Asks the page to refresh itself: window.top.refreshCatTree is called if it exists, otherwise
    /// window.customerFunc. The final string literal is the script's result and is ignored.
    /// </summary>
    public async void RefreshApp()
    {
        if (!IsWebView2Installed())
        {
            return;
        }
        string script = @"
            if (window.top.refreshCatTree) {
                window.top.refreshCatTree();
            } else if (window.customerFunc) {
                window.customerFunc();
            }
            '刷新成功!';
        ";
        if (webBrowser.CoreWebView2 == null)
        {
            return;
        }
        await webBrowser.CoreWebView2.ExecuteScriptAsync(script);
    }

    public void Reload()
    {
        if (!IsWebView2Installed())
        {
            return;
        }

        if (webBrowser.CoreWebView2 == null)
        {
            return;
        }

        // Reloads by navigating to the current Source after it passes through AppendTick, instead
        // of calling Reload.
        string url = webBrowser.Source.ToString().AppendTick();
        webBrowser.CoreWebView2.Navigate(url);
    }

    public async Task ResizeWeb()
    {
        if (!IsWebView2Installed())
        {
            return;
        }

        if (webBrowser.CoreWebView2 == null)
        {
            return;
        }

        // Acts only when the top page has layui loaded. It re-initializes layui elements inside
        // the iframe with id appbody and sends that iframe a resize event so its layout fits the
        // new size.
        await webBrowser.CoreWebView2.ExecuteScriptAsync("if (window.layui && layui.element) { var iframe = document.getElementById('appbody'); iframe.contentWindow.layui.element.init();iframe.contentWindow.dispatchEvent(new Event('resize')); console.log(\"窗口大小重置适应完成\") }");
    }

    public void SendMessage(string type, string command, object data)
    {
        if (!IsWebView2Installed())
        {
            return;
        }

        if (webBrowser?.CoreWebView2 != null)
        {
            // The page receives { type, command, data } through the chrome.webview message event,
            // so it can tell the messages apart by type (agreeDialog and backDialog).
            string json = JsonHelper.ToJson(new { type, command, data });
            webBrowser.CoreWebView2.PostWebMessageAsJson(json);
        }
    }

    private void CoreWebView2_DOMContentLoaded(object? sender, CoreWebView2DOMContentLoadedEventArgs e)
    {
        if (states != null)
        {
            this.OnDCCToolButtonsChange?.Invoke(states.Item1, states.Item2.Any(w => w));
        }
    }

    /// <summary>
    /// Gives every new iframe its own handlers, so a navigation inside it can set states from its
    /// URL and raise the toolbar event again when that frame completes or its DOM is ready.
    /// </summary>
    private void CoreWebView2_FrameCreated(object? sender, CoreWebView2FrameCreatedEventArgs e)
    {
        CoreWebView2Frame frame = e.Frame;
        frame.NavigationStarting += delegate (object frameSender, CoreWebView2NavigationStartingEventArgs navArgs)
        {
            if (navArgs.Uri.RegexMatch("projectFile\\.html"))
            {
                states = new Tuple<UrlType, List<bool>>(UrlType.FileList, new List<bool> { true });
            }

            // The checks do not overlap: "projectFileFlowList.html" matches only this pattern, not
            // "projectFile\.html". A URL that matches neither pattern leaves states as it was.
            if (navArgs.Uri.RegexMatch("projectFileFlow\\.html") || navArgs.Uri.RegexMatch("projectFileFlowList\\.html"))
            {
                states = new Tuple<UrlType, List<bool>>(UrlType.Approve, new List<bool> { true });
            }
        };
        frame.NavigationCompleted += delegate (object frameSender, CoreWebView2NavigationCompletedEventArgs navArgs)
        {
            if (states != null)
            {
                this.OnDCCToolButtonsChange?.Invoke(states.Item1, states.Item2.Any(w => w));
            }
        };
        frame.DOMContentLoaded += delegate (object frameSender, CoreWebView2DOMContentLoadedEventArgs navArgs)
        {
            if (states != null)
            {
                this.OnDCCToolButtonsChange?.Invoke(states.Item1, states.Item2.Any(w => w));
            }
        };
    }


    /// <summary>
    /// Uses the same URL rules as the per-frame handler, but only updates states; the completion
    /// handlers raise the event later.
    /// </summary>
    private void CoreWebView2_FrameNavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs e)
    {
        if (e.Uri.RegexMatch("projectFile\\.html"))
        {
            states = new Tuple<UrlType, List<bool>>(UrlType.FileList, new List<bool> { true });
        }

        if (e.Uri.RegexMatch("projectFileFlow\\.html") || e.Uri.RegexMatch("projectFileFlowList\\.html"))
        {
            states = new Tuple<UrlType, List<bool>>(UrlType.Approve, new List<bool> { true });
        }
    }

    private void CoreWebView2_NavigationCompleted(object? sender, CoreWebView2NavigationCompletedEventArgs e)
    {
        if (states != null)
        {
            this.OnDCCToolButtonsChange?.Invoke(states.Item1, states.Item2.Any(w => w));
        }
    }

    /// <summary>
    /// Every top-level navigation resets to All with an empty list and tells listeners false
    /// straight away, so the buttons stay off until a project page is found.
    /// </summary>
    private void CoreWebView2_NavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs e)
    {
        states = new Tuple<UrlType, List<bool>>(UrlType.All, new List<bool>());
        OnDCCToolButtonsChange?.Invoke(UrlType.All, false);
    }

    /// <summary>
    /// Expects the page to post a JSON string that parses into RecieveMessageEntire. Unknown types
    /// are ignored and parse errors go to the console.
    /// </summary>
    private void CoreWebView2_WebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
    {
        string message = e.TryGetWebMessageAsString();
        if (!string.IsNullOrEmpty(message))
        {
            try
            {
                var entireMessage = JsonHelper.ToObject<RecieveMessageEntire>(message);
                if (entireMessage != null)
                {
                    switch (entireMessage.type)
                    {
                        case "tabChanged":
                            // Listeners see false first and then the new state. For example, an
                            // iframeSrc ending in projectFileFlowList.html gives (projectFileFlow,
                            // true), while any other source gives (All, false) twice.
                            states = new Tuple<UrlType, List<bool>>(UrlType.All, new List<bool>());
                            OnDCCToolButtonsChange?.Invoke(UrlType.All, false);
                            if (entireMessage.iframeSrc.RegexMatch("projectFile\\.html"))
                            {
                                states = new Tuple<UrlType, List<bool>>(UrlType.FileList, new List<bool> { true });
                            }
                            if (entireMessage.iframeSrc.RegexMatch("projectFileFlow\\.html") || entireMessage.iframeSrc.RegexMatch("projectFileFlowList\\.html"))
                            {
                                states = new Tuple<UrlType, List<bool>>(UrlType.Approve, new List<bool> { true });
                            }
                            OnDCCToolButtonsChange?.Invoke(states.Item1, states.Item2.Any(w => w));
                            break;
                        case "refresh":
                            // Clears the current selection by replacing the project, catalog and
                            // file list in SelectedMap with empty objects. No toolbar event is
                            // raised.
                            TemporaryData.Instance.SelectedMap.ProjectInfo = new DccShare.WorkProjectInfo();
                            TemporaryData.Instance.SelectedMap.ProjectFileCatalog = new DccShare.WorkProjectFileCatalog();
                            TemporaryData.Instance.SelectedMap.Files = new List<DccShare.WorkProjectFileServerInfo>();

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("解析消息失败: " + ex.Message);
            }
        }
    }

    private void WebBrowser_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
    {
        // If initialization fails, no handler is wired.
        if (e.IsSuccess)
        {
            var webView = webBrowser.CoreWebView2;
            // Needed for WebMessageReceived and PostWebMessageAsJson to work.
            webView.Settings.IsWebMessageEnabled = true;

            webView.NavigationStarting += CoreWebView2_NavigationStarting;
            webView.FrameNavigationStarting += CoreWebView2_FrameNavigationStarting;
            webView.NavigationCompleted += CoreWebView2_NavigationCompleted;
            webView.DOMContentLoaded += CoreWebView2_DOMContentLoaded;

            webView.FrameCreated += CoreWebView2_FrameCreated;
            webView.WebMessageReceived += CoreWebView2_WebMessageReceived;

            // Raised when page script calls window.close(). Invoke moves the work to the UI
            // thread, and the parent closes only when it is a Form.
            webView.WindowCloseRequested += (s, args) =>
            {
                Invoke(new Action(() =>
                {
                    var parentForm = Parent as Form;
                    if (parentForm != null)
                    {
                        parentForm.Close();
                    }
                }));
            };
        }
    }

    /// <summary>
    /// Raises the stored state again when visibility changes, so a host that shows this control
    /// again updates its toolbar.
    /// </summary>
    private void WebViewApp_VisibleChanged(object? sender, EventArgs e)
    {
        if (states != null)
        {
            this.OnDCCToolButtonsChange?.Invoke(states.Item1, states.Item2.Any(w => w));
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
        this.webBrowser = new Microsoft.Web.WebView2.WinForms.WebView2();
        ((System.ComponentModel.ISupportInitialize)(this.webBrowser)).BeginInit();
        this.SuspendLayout();
        // 
        // webBrowser
        // 
        this.webBrowser.AllowExternalDrop = true;
        this.webBrowser.CreationProperties = null;
        this.webBrowser.DefaultBackgroundColor = System.Drawing.Color.White;
        this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
        this.webBrowser.Location = new System.Drawing.Point(0, 0);
        this.webBrowser.Margin = new System.Windows.Forms.Padding(2);
        this.webBrowser.Name = "webBrowser";
        this.webBrowser.Size = new System.Drawing.Size(696, 684);
        this.webBrowser.TabIndex = 2;
        this.webBrowser.ZoomFactor = 1D;
        // 
        // WebViewApp
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.webBrowser);
        this.Margin = new System.Windows.Forms.Padding(2);
        this.Name = "WebViewApp";
        this.Size = new System.Drawing.Size(696, 684);
        ((System.ComponentModel.ISupportInitialize)(this.webBrowser)).EndInit();
        this.ResumeLayout(false);
    }
}

/*
 * Runs the main window: every feature passes a login check, one web module per app id lives in a
 * shared container panel, and sync actions work on the files selected in the embedded file list.
 * ValidLogin shows a control named "Login" until a session exists, then runs the pending action,
 * while tryBringAppToFront reuses or creates the named WebViewApp and hides the others. File
 * actions read TemporaryData.Instance.SelectedMap, hand each file to a LocalProjectFileStorage
 * bound to this form, then refresh the "dcc" view. Startup runs the constructor, then Load; a user
 * close only minimises to the tray, and ExitApp does the real shutdown.
 */
using GeneralUpdate.ClientCore.Strategys;
using DrabeNex.DccApp.Components;
using DrabeNex.DccApp.Components.Cache;
using DrabeNex.DccApp.Components.RecentlyFile;
using DrabeNex.DccApp.Components.ServerManage;
using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
using DrabeNex.DccApp.Core.WorkDirectoryMonitor;
using DrabeNex.DccApp.Modules;
using DrabeNex.DccApp.Properties;
using DrabeNex.DccApp.Utility;
using DrabeNex.DccApp.Views;
using DrabeNex.DccApp.Views.ESign;
using DrabeNex.DccApp.Views.Help;
using DrabeNex.DccApp.Views.EAudit;
using DrabeNex.DccApp.Views.Home;
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccCore;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccOfficialTools;
using DrabeNex.DccOfficialTools.AdvanceReplacer;
using DrabeNex.DccOfficialTools.DeliveryList;
using DrabeNex.DccOfficialTools.MultiPersonCollaboration;
using DrabeNex.DccOfficialTools.TemplatePrint;
using DrabeNex.DccService;
using DrabeNex.DccShare;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using static DrabeNex.DccCore.Utility.WindowsHelper;

namespace DrabeNex.DccApp
{
    /// <summary>
    /// 主应用窗体
    /// 包含文控服务器连接、页面导航、文件管理等功能
    /// </summary>
    public partial class AntMainFrm : AntdUI.Window, IMainForm
    {
        // Windows消息常量
        private const int WM_KEYDOWN = 0x0100; // 这是一个窗口消息，用于检测键盘按下
        // 显式委托类型
        private LowLevelKeyboardProc _proc;
        /// <summary>
        /// Handle of the low-level keyboard hook installed in LoadExtend; it stays zero until then,
        /// is handed to CallNextHookEx on every key event and released in ExitApp. The delegate in
        /// _proc is kept in a field because native code calls through it for as long as the hook
        /// lives, and a delegate held only by a local could be collected while the hook still
        /// points at it.
        /// </summary>
        static IntPtr _hookID = IntPtr.Zero;

        /// <summary>
        /// Set by ExitApp just before it closes the form, so that close is not turned into a
        /// minimise.
        /// </summary>
        private bool _exiting;

        /// <summary>
        /// 构造函数
        /// 初始化主窗体及相关组件
        /// </summary>
        public AntMainFrm()
        {
            // 初始化设计器组件
            InitializeComponent();
            // 如果不是设计模式，则进行完整初始化
            if (!DesignMode)
            {
                // Fills the settings dropdown and the add-file dropdown; this must run before
                // anything reads btnMenus.Items, such as the UpdateMenuInfo call made during Load.
                InitMenus(); // 初始化菜单

                // 创建任务进度窗口
                openFileTaskFrm = new OpenFileTaskFrm() { TopMost = true, TopLevel = true };
                // The point passed is the bottom-right corner of btnDownload converted to screen
                // coordinates, so the task window is placed against the button wherever the main
                // window currently sits.
                openFileTaskFrm.PositionRequested += (f) =>
                {
                    // 当任务栏窗口请求显示时，更新位置至下载按钮上方
                    FormCacheHelper.ShowForm(btnDownload.PointToScreen(new Point(btnDownload.Width, btnDownload.Height)), f);
                };
                // The task window is created once here and stays hidden until Download_Click calls
                // ShowAnimate on it.
                openFileTaskFrm.Hide(); // 默认隐藏任务进度窗口
                // Keeps the designer title before the server suffix is appended, so RFServer_Click
                // can rebuild the title from it instead of stacking one suffix onto another.
                _titleTPL = Text; // 保存窗体标题模板
                // Uses the current server's Name when CurrentOS is set and falls back to the
                // configured server URI when it is null.
                Text = _titleTPL + "-当前文控服务器：" + (SELBETROEnviroment.CurrentOS?.Name ?? SELBETROEnviroment.MainConfig.RFServerUri); // 设置包含服务器名称的窗体标题
                DoubleBuffered = true; // 启用双缓冲以提高界面渲染性能

                // 注册主窗体到应用程序管理器
                AppInitializer.MainForm = this;

                // 注册窗体尺寸变化事件处理程序
                Resize += AntMainFrm_Resize;

                // 初始化定时器用于周期性操作
                _timer = new System.Timers.Timer(2000); // 每2秒触发一次
                // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
                // Timer_Elapsed marshals its UI update back with Invoke.
                _timer.Elapsed += Timer_Elapsed; // 注册定时器事件处理程序
                // From here the server is polled every 2000 ms until the timer is stopped and
                // disposed in the non-user branch of MainFrm_FormClosing.
                _timer.Start(); // 启动定时器
            }
        }

        /// <summary>
        /// 获取下载任务窗体实例
        /// </summary>
        public OpenFileTaskFrm DownloadTaskFrm => openFileTaskFrm;

        /// <summary>
        /// 执行用户登出操作
        /// 清空界面并显示登录界面
        /// </summary>
        public void doLogout()
        {
            // 使用安全的UI线程调用方式更新界面
            InvokeHelper.SafeInvoke(this, () =>
            {
                // Puts back the guest label that the designer also starts the button with.
                btnUser.Text = "访客"; // 重置用户按钮文本
                // Removing every hosted module means tryGetWebView("dcc") returns null afterwards,
                // so push, pull, print and add actions refuse to run until a DCC view is created
                // again.
                webContainer.Controls.Clear(); // 清空Web容器中的所有控件
                // 创建并显示登录界面
                var loginApp = new LoginViewApp(() =>
                {
                    // After a successful login the display name is shown and the DCC view is
                    // opened; because the container was just cleared, tryBringAppToFront creates a
                    // new WebViewApp rather than reusing one.
                    RenderCurrentUser(); // 渲染当前用户信息
                                         // 尝试切换到主应用界面
                    tryBringAppToFront("dcc", "简技文控", SELBETROEnviroment.MainConfig.DCCAppUrl + "/Home/AppIndex");
                })
                { Name = "Login", Title = "登录", Dock = DockStyle.Fill };
                // The name "Login" is the key that ValidLogin, Annotation_Click,
                // RecentlyFile_Click and Scan_Click look up to tell whether the login view is
                // still present.
                webContainer.Controls.Add(loginApp); // 将登录界面添加到Web容器
                loginApp.Show(); // 显示登录界面
                loginApp.OpenLoginWeb(SELBETROEnviroment.MainConfig.DCCAppUrl); // 打开登录页面
            });
        }

        /// <summary>
        /// 查找Web容器中的控件
        /// </summary>
        /// <param name="key">控件名称</param>
        /// <param name="hasChild">是否包含子控件</param>
        /// <returns>匹配的控件数组</returns>
        public Control[] FindWebControl(string key, bool hasChild = false)
        {
            // Only direct children of the container are searched (the second argument is false),
            // matched on their Name such as "dcc" or "Login"; the array is empty when nothing
            // carries that name.
            return webContainer.Controls.Find(key, false); // 在Web容器中查找指定名称的控件
        }

        /// <summary>
        /// 隐藏进度条
        /// </summary>
        public void HideProgressBar()
        {
        }

        /// <summary>
        /// 渲染当前用户信息到用户按钮
        /// </summary>
        public void RenderCurrentUser()
        {
            // 使用安全的UI线程调用方式更新用户信息
            InvokeHelper.SafeInvoke(this, () =>
            {
                // Reads the display name from the shared access token; it is called from login
                // callbacks after a token has been set, and SafeInvoke lets those callbacks come
                // from any thread.
                btnUser.Text = SELBETROEnviroment.AccessToken.DisplayName; // 设置用户按钮文本为用户显示名称
            });
        }

        /// <summary>
        /// 显示进度条
        /// </summary>
        public void ShowProgressBar()
        {
        }

        /// <summary>
        /// 显示并激活主窗口
        /// </summary>
        public void ShowWindow()
        {
            Show(); // 显示窗口
            // The window is always maximised here, whatever state it was in before it was hidden.
            WindowState = FormWindowState.Maximized; // 最大化窗口
        }

        /// <summary>
        /// 更新进度条数值和显示文本
        /// </summary>
        /// <param name="value">进度值</param>
        /// <param name="text">显示文本</param>
        public void StepProgressBar(int value, string? text)
        {
        }

        /// <summary>
        /// 处理用户状态变化
        /// 检查是否Token失效，如果失效则自动退出
        /// </summary>
        public void UserStateChanged(AjaxResult result)
        {
            // 使用安全的UI线程调用方式处理用户状态变化
            InvokeHelper.SafeInvoke(this, () =>
            {
                // Runs on the UI thread because SetMsgAlert changes the user button's text and
                // colour.
                SetMsgAlert(result);
            });
        }

        /// <summary>
        /// 处理Windows消息的重写方法
        /// 用于支持窗口激活和唤醒
        /// </summary>
        /// <param name="m">Windows消息</param>
        protected override void WndProc(ref Message m)
        {
            // Once the form is disposed every message is dropped, including the base handling, so
            // no control of the disposed form is touched.
            if (IsDisposed)
            {
                return;
            }

            // The custom show-me message restores a hidden or minimised window and brings it
            // forward; the message still continues to base.WndProc afterwards.
            if (m.Msg == WindowActiveMsg.WM_SHOWME) // 检查是否是自定义窗口消息
            {
                // 如果窗口被隐藏，则显示窗口
                if (!Visible)
                {
                    // Hidden is the state MainFrm_Resize leaves the window in after minimising to
                    // the tray, so it has to be shown before it can be restored.
                    Show();
                }

                // 如果窗口被最小化，则恢复窗口
                if (WindowState == FormWindowState.Minimized)
                {
                    // A minimised window comes back in the Normal state, not maximised as
                    // ShowWindow would leave it.
                    WindowState = FormWindowState.Normal;
                }

                // Activation plus BringToFront gives the restored window focus and puts it above
                // other windows.
                Activate(); // 激活窗口
                BringToFront(); // 将窗口带到前台
            }

            base.WndProc(ref m); // 调用基类的处理方法
        }

        /// <summary>
        /// 关于按钮点击事件处理程序
        /// 显示关于我们窗口
        /// </summary>
        private void About_Click(object sender, EventArgs e)
        {
            // Shown modally with this form as owner, so the main window is blocked until the
            // dialog closes.
            new AboutUSFrm().ShowDialog(this); // 显示关于我们窗口
        }

        /// <summary>
        /// 批注按钮点击事件处理程序
        /// 显示批注窗口
        /// </summary>
        private void Annotation_Click(object sender, EventArgs e)
        {
            // 验证登录状态
            ValidLogin(() =>
            {
                // ValidLogin's fresh-login path does not remove the "Login" control, so this can
                // still be true inside the callback; in that case the DCC view is opened in front
                // of it before the auditor window appears.
                if (webContainer.Controls.ContainsKey("Login")) // 如果当前是登录界面
                {
                    tryBringAppToFront("dcc", "简技文控", SELBETROEnviroment.MainConfig.DCCAppUrl + "/Home/AppIndex"); // 尝试切换到DCC界面
                }
                // The auditor window goes through FormCacheHelper.ShowSingle with no owner and no
                // extra setup in the callback.
                FormCacheHelper.ShowSingle<RFAuditerFrm>(null, (frm, isNew) =>
                {
                });
            });
        }

        /// <summary>
        /// 窗体尺寸变化事件处理程序
        /// 通知所有WebViewApp控件重新调整大小
        /// </summary>
        private async void AntMainFrm_Resize(object sender, EventArgs e)
        {
            // 遍历所有子控件，找出WebViewApp类型的控件并调整其大小
            foreach (Control ctl in webContainer.Controls)
            {
                // Only WebViewApp and LoginViewApp children are resized, one after another in
                // container order, each awaited before the next starts.
                if (ctl is WebViewApp app)
                {
                    await app.ResizeWeb(); // 调用WebViewApp的ResizeWeb方法
                }
                else if (ctl is LoginViewApp v)
                {
                    await v.ResizeWeb(); // 调用LoginViewApp的ResizeWeb方法
                }
            }
        }

        /// <summary>
        /// 自动更新按钮点击事件处理程序
        /// 启动自动更新工具
        /// </summary>
        private void AutoUpdate_Click(object sender, EventArgs e)
        {
            // The updater is looked up next to the running application; when it is missing the
            // user only gets a message.
            var updateBin = Path.Combine(AppContext.BaseDirectory, "AutoUpdate.exe"); // 构建更新程序路径
            if (File.Exists(updateBin)) // 如果更新程序存在
            {
                // The updater is started and not waited for, so the client keeps running alongside
                // it.
                System.Diagnostics.Process.Start(updateBin); // 启动更新程序
            }
            else
            {
                MessageBox.Show("找不到自动更新工具", "温馨提醒"); // 显示错误消息
            }
        }

        /// <summary>
        /// 头像点击处理方法
        /// </summary>
        private void AvatarClick()
        {
            ValidLogin(() =>
            {
                tryBringAppToFront("personalinfo", "简技文控", SELBETROEnviroment.MainConfig.DCCAppUrl + "/Home/PersonalInfo"); // 切换到个人信息界面
            });
        }

        /// <summary>
        /// 添加文件或目录按钮项点击事件处理程序
        /// </summary>
        private void BtnAddFileOrDirectory_ItemClick(object sender, AntdUI.ObjectNEventArgs e)
        {
            // e.Value carries the tag given to each SelectItem in InitMenus; tags are compared
            // ignoring case, and a null or unknown tag does nothing.
            string tag = e.Value?.ToString();
            if ("AddFiles".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                AddFiles_Click(sender, e); // 添加文件
            }
            else if ("AddFilesIncludeChild".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                AddFilesIncludeChild_Click(sender, e); // 添加本目录下所有文件
            }
            else if ("AddNetFiles".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                AddNetFiles_Click(sender, e); // 添加网络文件
            }
            else if ("AddDirectory".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                AddDirectory_Click(sender, e); // 添加目录
            }
        }

        /// <summary>
        /// 协作按钮点击事件处理程序
        /// </summary>
        private void btnCollaboration_Click(object sender, EventArgs e)
        {
            // Only the presence of a token is checked here, not whether the session is still valid
            // as ValidLogin checks.
            if (SELBETROEnviroment.AccessToken == null) // 如果没有访问令牌
            {
                MessageBox.Show("请先登录", "温馨提醒"); // 提示用户登录
                return;
            }

            // 获取文控应用界面
            var app = tryGetWebView("dcc");
            // tryGetWebView finds the DCC view by name whether it is visible or hidden behind
            // another module; null means no DCC view exists, for example right after doLogout
            // cleared the container.
            if (app == null) // 如果当前不是文控界面
            {
                MessageBox.Show("当前窗口不是文控窗口，请切换至文控窗口", "温馨提醒"); // 提示用户切换界面
                return;
            }

            // The selection is shared state filled by the file list; zero files means nothing has
            // been chosen there.
            if (TemporaryData.Instance.SelectedMap.Files.Count == 0)
            {
                MessageBox.Show("请先选择文件", "温馨提醒");
                return;
            }

            // Only an OK result refreshes the DCC view, so a cancelled dialog leaves the web list
            // as it was.
            if (new MultiPersonCollaborationFrm().ShowDialog() == DialogResult.OK)
            {
                app.RefreshApp();
            }
        }

        /// <summary>
        /// 导出文件按钮点击事件处理程序
        /// </summary>
        private void btnExportFile_Click(object sender, EventArgs e)
        {
            ActionHelper.Invoke(() =>
            {
                if (SELBETROEnviroment.AccessToken == null) // 如果没有访问令牌
                {
                    MessageBox.Show("请先登录", "温馨提醒"); // 提示用户登录
                    return;
                }

                // The loop below works on the live selection list, not on a copy taken at this
                // point.
                var targetFiles = TemporaryData.Instance.SelectedMap.Files;
                if (targetFiles.Count > 0) // 如果有选中的文件
                {
                    try
                    {
                        // The lambda contains no await, so it runs to the end inside Invoke;
                        // Invoke returns only after every save dialog for the selection has been
                        // handled.
                        Invoke(new Action(async () =>
                        {
                            foreach (var file in targetFiles) // 遍历每个选中的文件
                            {
                                // GetProjectCode is called on each file before its local path is
                                // read.
                                file.GetProjectCode(); // 获取项目代码

                                var localFilePath = file.LocalFileName; // 设置文件保存路径
                                // A file that has not been fetched to the work folder ends the
                                // whole export, so later files are skipped too. Example: with
                                // three selected and the second missing locally, the first is
                                // exported, an error is shown and the third is never offered.
                                if (!File.Exists(localFilePath))
                                {
                                    AntdUI.Message.error(this, $"导出文件失败:请先获取文件到本地", Font); // 显示错误消息
                                    return;
                                }
                                // The filter reuses the source extension, e.g. ".pdf" gives
                                // "(*.pdf)|*.pdf", so the save dialog only proposes the same file
                                // type.
                                var ext = Path.GetExtension(localFilePath);
                                var saveDlg = new SaveFileDialog
                                {
                                    Filter = $"(*{ext})|*{ext}", // 设置文件类型过滤器
                                    Title = "从工作目录中导出"    // 设置对话框标题
                                };
                                // 如果用户选择了保存位置
                                if (saveDlg.ShowDialog() == DialogResult.OK)
                                {
                                    string cpath = saveDlg.FileName;
                                    string? directoryPath = Path.GetDirectoryName(cpath);
                                    // An empty directory part also ends the whole loop, not only
                                    // the current file.
                                    if (string.IsNullOrEmpty(directoryPath)) // 如果目录路径为空
                                    {
                                        return;
                                    }

                                    // 如果目录不存在则创建
                                    if (!Directory.Exists(directoryPath))
                                    {
                                        // CreateDirectory also builds any missing parent folders
                                        // of the chosen path.
                                        Directory.CreateDirectory(directoryPath);
                                    }
                                    try
                                    {
                                        // Overwrite is allowed here; the save dialog asks before
                                        // replacing an existing file because
                                        // SaveFileDialog.OverwritePrompt defaults to true.
                                        File.Copy(localFilePath, cpath, true);
                                        // Success is reported twice per file, once as a blocking
                                        // message box and once as an AntdUI toast.
                                        MessageBox.Show("导出成功!", "温馨提醒"); // 显示成功消息
                                        AntdUI.Message.success(this, $"导出成功!", Font); // 显示成功消息
                                    }
                                    catch (Exception exx)
                                    {
                                        AntdUI.Message.error(this, $"导出文件失败:" + exx.Message, Font); // 显示错误消息
                                    }
                                }
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("推送发生错误:" + ex.Message, "温馨提醒"); // 显示错误消息
                    }
                }
                else
                {
                    MessageBox.Show("请先选择文件", "温馨提醒"); // 提示用户选择文件
                }
            }, "");
        }

        /// <summary>
        /// 打印按钮点击事件处理程序
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Print requires a token, an existing DCC view and a non-empty selection, checked in
            // that order.
            if (SELBETROEnviroment.AccessToken == null) // 如果没有访问令牌
            {
                MessageBox.Show("请先登录", "温馨提醒"); // 提示用户登录
                return;
            }

            // 获取文控应用界面
            var app = tryGetWebView("dcc");
            if (app == null) // 如果当前不是文控界面
            {
                MessageBox.Show("当前窗口不是文控窗口，请切换至文控窗口", "温馨提醒"); // 提示用户切换界面
                return;
            }

            if (TemporaryData.Instance.SelectedMap.Files.Count == 0)
            {
                MessageBox.Show("请先选择文件", "温馨提醒");
                return;
            }

            // The print dialog is modal; only an OK result refreshes the DCC view.
            if (new FilePrinterFrm().ShowDialog() == DialogResult.OK)
            {
                app.RefreshApp();
            }
        }

        /// <summary>
        /// 推送按钮点击事件处理程序
        /// </summary>
        private async void Push_Click(object sender, EventArgs e)
        {
            // Push requires a token, an existing DCC view and at least one selected file before
            // anything else happens.
            if (SELBETROEnviroment.AccessToken == null) // 如果没有访问令牌
            {
                MessageBox.Show("请先登录", "温馨提醒"); // 提示用户登录
                return;
            }

            // 获取文控应用界面
            var app = tryGetWebView("dcc");
            if (app == null) // 如果当前不是文控界面
            {
                MessageBox.Show("当前窗口不是文控窗口，请切换至文控窗口", "温馨提醒"); // 提示用户切换界面
                return;
            }

            var targetFiles = TemporaryData.Instance.SelectedMap.Files;
            if (targetFiles.Count <= 0) // 如果没有选中文件
            {
                MessageBox.Show("请先选择文件", "温馨提醒"); // 提示用户选择文件
                return;
            }

            try
            {
                // GetNewFileDto shows NewFileForm modally; null means the user cancelled, and the
                // method returns before the progress bar is shown. One dto is used for every file
                // in this push.
                NewFileDto fileDto = GetNewFileDto("推送本地文件");
                if (fileDto == null)
                {
                    return;
                }

                // The lambda is awaited here, so the pushes, the result message and the refresh
                // finish on the UI thread before the finally hides the progress bar.
                await new Func<Task>(async () =>
                {
                    progressBar.Visible = true; // 显示进度条

                    // One storage object bound to this form through UIRequestHandler serves the
                    // whole batch.
                    var lpfStorage = new LocalProjectFileStorage(new UIRequestHandler(this)); // 创建本地项目文件存储对象，并传入UI请求处理器
                    bool hasError = false;
                    List<string> msgs = new List<string>();
                    // 遍历区域内文件，并逐个提交修改
                    foreach (var file in targetFiles)
                    {
                        // Files are pushed one at a time in selection order, each awaited before
                        // the next; a failed push does not stop the loop.
                        var result = await lpfStorage.Push(file, this, progressBar, fileDto); //提交修改，并携带UI上下文对象 以便于提交窗口发生改变
                        if (result.IsError)
                        {
                            // Error messages are collected and later joined with ";", e.g. two
                            // failures give "msgA;msgB" in one message box.
                            msgs.Add(result.Message);
                            if (!hasError)
                            {
                                hasError = true;
                            }
                        }
                    }
                    if (hasError)
                    {
                        MessageBox.Show(string.Join(";", msgs), "温馨提醒"); // 显示错误消息
                    }
                    else
                    {
                        MessageBox.Show("推送成功", "温馨提醒"); // 显示成功消息
                    }
                    // The DCC view is refreshed whether or not any push failed.
                    app.RefreshApp(); // 刷新应用界面
                }).Invoke();
            }
            catch (Exception ex)
            {
                MessageBox.Show("推送发生错误:" + ex.Message, "温馨提醒"); // 显示错误消息
            }
            finally
            {
                progressBar.Visible = false; // 隐藏进度条
            }
        }

        /// <summary>
        /// 高级替换按钮点击事件处理程序
        /// </summary>
        private void btnReplace_Click(object sender, EventArgs e)
        {
            // Advanced replace needs only a token; it does not require a DCC view or a selection.
            if (SELBETROEnviroment.AccessToken == null) // 如果没有访问令牌
            {
                MessageBox.Show("请先登录", "温馨提醒"); // 提示用户登录
                return;
            }

            // 显示高级替换窗体
            var replaceForm = new AdvanceReplaceFrm();
            replaceForm.ShowDialog();
        }

        /// <summary>
        /// 菜单按钮项点击事件处理程序
        /// </summary>
        private void Buttons_ItemClick(object sender, AntdUI.MenuItemEventArgs e)
        {
            // The first six IDs are the fixed items from the designer; any other ID is treated as
            // an extension item added by LoadExtend. Because fixed IDs are tested first and
            // ignoring case, an extension whose AppId equals one of them (e.g. "my") is routed to
            // the fixed handler.
            string key = e.Item.ID;
            if ("DCC".Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                DCCClick(); // 文控
            }
            else if ("Message".Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                Message_Click(); // 消息
            }
            else if ("Main".Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                Main_Click(); // 桌面
            }
            else if ("Tools".Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                Tools_Click(); // 工具
            }
            else if ("WebHome".Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                WebHome_Click();
            }
            else if ("My".Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                AvatarClick();
            }
            else
            {
                // 获取扩展资源配置
                var ext = e.Item.Tag as ExtendResourceConfig;
                // Items whose Tag is not an ExtendResourceConfig fall through and do nothing.
                if (ext != null)
                {
                    // ViewType 0 hands StartView to the shell so its default handler opens it; 1
                    // opens it inside the container under the extension's AppId; any other value
                    // does nothing.
                    if (ext.ViewType == 0) // 外部链接
                    {
                        // 使用默认浏览器打开链接
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(ext.StartView) { UseShellExecute = true });
                    }
                    else if (ext.ViewType == 1) // 内部页面
                    {
                        tryBringAppToFront(ext.AppId, ext.Title, ext.StartView); // 切换到内部页面
                    }
                }
            }
        }

        /// <summary>
        /// 电子签名按钮点击事件处理程序
        /// </summary>
        private void Certify_Click(object sender, EventArgs e)
        {
            // Signing runs only after ValidLogin confirms the session, then repeats the token and
            // selection checks inside ActionHelper.Invoke.
            ValidLogin(() =>
            {
                ActionHelper.Invoke(() =>
                {
                    if (SELBETROEnviroment.AccessToken == null) // 如果没有访问令牌
                    {
                        MessageBox.Show("请先登录", "温馨提醒"); // 提示用户登录
                        return;
                    }

                    var targetFiles = TemporaryData.Instance.SelectedMap.Files;
                    if (targetFiles.Count > 0) // 如果有选中的文件
                    {
                        try
                        {
                            Invoke(new Action(async () =>
                            {
                                var baseModuler = new BaseModule(new UIRequestHandler(this)); // 创建基础模块对象，并传入UI请求处理器
                                // The work-folder mapping is looked up by the configured server
                                // URI; null means no local mapping exists for this server and no
                                // file is signed.
                                var mapMonitor =
                                     WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.MainConfig.RFServerUri);
                                if (mapMonitor == null) // 如果映射监控器为空
                                {
                                    MessageBox.Show("请先选择服务器", "温馨提醒"); // 提示用户选择服务器
                                    return;
                                }

                                progressBar.Visible = true; // 显示进度条

                                foreach (var file in targetFiles) // 遍历每个选中的文件
                                {
                                    file.GetProjectCode(); // 获取项目代码

                                    // The local copy is located by combining the mapping with the
                                    // file's SavePath, and the server record is read from metadata
                                    // stored with that local file.
                                    var localFileInfo = new FileInfo(baseModuler.RenderLocalPath(mapMonitor, file.SavePath)); // 创建本地文件信息对象
                                    var fileServerInfo = WorkFileMetadataManager.GetCustomProperty(localFileInfo); // 获取自定义属性（文件元数据信息）

                                    // An "IsNew" value of "1" marks a file added locally and not
                                    // yet uploaded; the first such file stops the loop, so files
                                    // after it are not offered for signing.
                                    var isnew = WorkFileMetadataManager.GetCustomProperty(localFileInfo, "IsNew"); // 获取是否为本地新增文件的标记
                                    if (isnew == "1")
                                    {
                                        MessageBox.Show("本地新增文件，请先上传", "温馨提醒");
                                        return;
                                    }
                                    // One modal signing dialog is shown per file, in selection
                                    // order, using the ID read from the file's metadata.
                                    new ESignDeelFrm(fileServerInfo.ID).ShowDialog(); // 显示电子签名对话框
                                }
                            }));
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("推送发生错误:" + ex.Message, "温馨提醒"); // 显示错误消息
                        }
                        finally
                        {
                            progressBar.Visible = false; // 隐藏进度条
                        }
                    }
                    else
                    {
                        MessageBox.Show("请先选择文件", "温馨提醒"); // 提示用户选择文件
                    }
                }, "");
            });
        }

        /// <summary>
        /// The console window is shown through ShowSingle with this form as owner; TopLevel is set
        /// only when the cache had to create a new window.
        /// </summary>
        private void Console_Click(object sender, EventArgs e)
        {
            // 使用缓存管理器安全显示窗体
            FormCacheHelper.ShowSingle<ConsoleForm>(this, (frm, isNew) =>
            {
                // 确保每次操作都基于最新的窗体状态
                if (isNew)
                {
                    frm.TopLevel = true; // 新窗体设置顶级窗口属性
                }
            });
        }

        /// <summary>
        /// 简技文控模块点击处理方法
        /// </summary>
        private void DCCClick()
        {
            // "dcc" is the same name that every file action looks up with tryGetWebView, so
            // opening the DCC view here is what enables those actions.
            ValidLogin(() =>
            {
                tryBringAppToFront("dcc", "简技文控", SELBETROEnviroment.MainConfig.DCCAppUrl + "/Home/AppIndex");
            });
        }

        /// <summary>
        /// 交付清单按钮点击事件处理程序
        /// </summary>
        private void DeliveryList_Click(object sender, EventArgs e)
        {
            if (SELBETROEnviroment.AccessToken == null) // 如果没有访问令牌
            {
                MessageBox.Show("请先登录", "温馨提醒"); // 提示用户登录
                return;
            }

            // 获取文控应用界面
            var app = tryGetWebView("dcc");
            if (app == null) // 如果当前不是文控界面
            {
                MessageBox.Show("当前窗口不是文控窗口，请切换至文控窗口", "温馨提醒"); // 提示用户切换界面
                return;
            }

            // The delivery list works on the selected project or catalog, not on selected files.
            if (TemporaryData.Instance.SelectedMap.ProjectFileCatalog == null)
            {
                MessageBox.Show("请先选择项目或者目录", "温馨提醒"); // 提示用户选择项目或者目录
                return;
            }

            // One storage object serves every download the dialog requests.
            var lpfStorage = new LocalProjectFileStorage(new UIRequestHandler(this));//创建本地项目文件存储

            var frm = new DeliveryListSelectFrm();
            // Each download request pulls one file while the dialog stays open; failures are only
            // written to the log and the user sees no message from here.
            frm.FileDownLoad += async (f) =>//触发文件下载
            {
                try
                {
                    var result = await lpfStorage.Pull(f, this, progressBar); //拉取文件
                    if (result.IsError) // 如果拉取失败
                    {
                        LogHelper.Error("下载文件失败：" + result.Message); // 记录错误消息
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "下载文件失败");
                }
            };
            // Only an OK result refreshes the DCC view.
            if (frm.ShowDialog() == DialogResult.OK)
            {
                app.RefreshApp(); // 刷新应用界面
            }
        }

        /// <summary>
        /// 下载按钮点击事件处理程序
        /// </summary>
        private void Download_Click(object sender, EventArgs e)
        {
            // 调用动画效果显示任务窗口
            openFileTaskFrm.ShowAnimate();
        }

        /// <summary>
        /// 退出应用程序
        /// </summary>
        /// <param name="useDialog">是否使用提示对话框</param>
        private void ExitApp(bool useDialog = true)
        {
            // Passing useDialog false skips the confirmation; RFServer_Click does this when it
            // restarts the client.
            if (useDialog && MessageBox.Show("确定要退出程序吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) // 确定退出程序吗？ 如果未确认退出
            {
                return; // 不执行退出操作
            }
            // Logout runs first, then the session and token are cleared, the hook released and the
            // child windows closed, before the application itself is shut down.
            doLogout(); // 执行登出操作
            SELBETROEnviroment.Session = null; // 清空登录会话
            SELBETROEnviroment.AccessToken = null; // 清空访问令牌
            // Releasing the hook here stops shortcut actions from running while the form is being
            // closed.
            WindowsHelper.UnhookWindowsHookEx(_hookID);
            // 释放资源
            openFileTaskFrm?.Close();
            openFileTaskFrm?.Dispose();
            workRecentlyFileFrm?.Close();
            workRecentlyFileFrm?.Dispose();
            // The Close call below raises FormClosed, whose handler calls AppInitializer.Close as
            // well.
            AppInitializer.Close(); // 关闭应用程序
            _exiting = true;
            Close(); // 关闭窗体
            // Application.Exit closes remaining forms with CloseReason.ApplicationExitCall, which
            // takes the non-user branch of MainFrm_FormClosing that cancels _cts and stops the
            // timer.
            Application.Exit(); // 退出应用程序

        }

        /// <summary>
        /// Showing the main window from the tray menu also switches off the floating icon setting
        /// and saves the config, as the balloon and double-click handlers do.
        /// </summary>
        private void FloatIcon_Click(object sender, EventArgs e)
        {
            Show();
            SELBETROEnviroment.MainConfig.FloatingIcon = false;
            SELBETROEnviroment.SaveMainConfig();
        }

        /// <summary>
        /// 获取菜单项信息
        /// </summary>
        /// <param name="id">菜单项ID</param>
        /// <returns>菜单项对象</returns>
        private AntdUI.SelectItem? GetMenuInfo(string id)
        {
            // Every item in btnMenus comes from InitMenus as a SelectItem whose Tag is its id
            // string; the first item whose Tag equals the id is returned, or null when none
            // matches.
            foreach (AntdUI.SelectItem t in btnMenus.Items)
            {
                if (t != null && (t.Tag).Equals(id))
                {
                    return t; // 找到匹配的菜单项
                }
            }
            return null; // 未找到匹配的菜单项
        }

        /// <summary>
        /// 帮助按钮点击事件处理程序
        /// 显示帮助窗口
        /// </summary>
        private void Helper_Click(object sender, EventArgs e)
        {
            // 使用缓存管理器安全显示窗体
            FormCacheHelper.ShowSingle<HelpFrm>(this, (frm, isNew) =>
            {
                // 确保每次操作都基于最新的窗体状态
                if (isNew)
                {
                    // The help document name is set only when the cache creates a new window; an
                    // existing window keeps its state.
                    frm.HelpName = "help"; // 新窗体设置帮助文档名称
                }
            });
        }

        /// <summary>
        /// 键盘钩子回调函数
        /// 用于处理全局键盘事件
        /// </summary>
        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // Negative codes are passed straight on, and only key-down messages are inspected;
            // key-up messages never trigger a shortcut.
            if (nCode >= 0 && (int)wParam == WM_KEYDOWN)
            {
                // The first field of the low-level keyboard data that lParam points to is the
                // virtual-key code.
                int vkCode = Marshal.ReadInt32(lParam); // 读取按键的虚拟键码
                // PrimaryKey is compared with ModifierKeys masked to a single bit, so only two
                // PrimaryKey values can ever match: 0x00020000 matches while that bit is set and 0
                // matches while it is not. SecondKey must equal the pressed virtual-key code.
                var fastkey = SELBETROEnviroment.MainConfig.FastKeys.FirstOrDefault(w => w.PrimaryKey == ((int)ModifierKeys & 0x00020000) && w.SecondKey == vkCode);
                // Disabled entries and codes without a registered action are ignored; _fkCaller
                // ignores case, so a configured Code of "OpenTools" finds the "opentools" action.
                if (fastkey != null && fastkey.Enabled && _fkCaller.TryGetValue(fastkey.Code, out var fAct))
                {
                    if (fAct != null) BeginInvoke(fAct);
                }
            }
            // The key is always passed on to the next hook, so a shortcut never swallows the
            // keystroke from other applications.
            return WindowsHelper.CallNextHookEx(_hookID, nCode, wParam, lParam); // 调用下一个钩子
        }

        /// <summary>
        /// 初始化菜单
        /// </summary>
        private void InitMenus()
        {
            // 初始化设置菜单项
            btnMenus.Items.AddRange(new object[] {
               new AntdUI.SelectItem("启动本地服务", "RestartDcc"){ IconSvg= "SyncOutlined",IconRatio= 1 },
               new AntdUI.SelectItem("切换服务器", "RFServer"){ IconSvg= "CloudServerOutlined",IconRatio= 1 },
               new AntdUI.SelectItem("本地设置", "Setting"){ IconSvg= "SettingOutlined",IconRatio= 1 },
               new AntdUI.SelectItem("检查更新", "AutoUpdate"){ IconSvg= "CloudDownloadOutlined",IconRatio= 1 },
               new AntdUI.SelectItem("帮助与支持", "Help"){ IconSvg= "QuestionCircleOutlined",IconRatio= 1 },
               new AntdUI.SelectItem("关于简技", "About"){ IconSvg= "InfoCircleOutlined",IconRatio= 1 },
               new AntdUI.SelectItem("退出", "Exit"){ IconSvg= "CloseCircleOutlined",IconRatio= 1 }
            });

            // 初始化添加文件或文件夹按钮菜单项
            btnAddFileOrDirectory.Items.AddRange(new object[] {
               new AntdUI.SelectItem("添加本地目录文件", "AddFiles"){ IconSvg= "FileAddOutlined",IconRatio= 1 }, // 添加文件按钮
               new AntdUI.SelectItem("添加本地目录下所有文件", "AddFilesIncludeChild"){ IconSvg= "FileAddOutlined",IconRatio= 1 }, // 添加本目录下所有文件按钮
               new AntdUI.SelectItem("添加本地目录", "AddDirectory"){ IconSvg= "FolderAddOutlined",IconRatio= 1 }, // 添加目录按钮
               new AntdUI.SelectItem("从网络地址中添加文件", "AddNetFiles"){ IconSvg= "CloudDownloadOutlined",IconRatio= 1 } // 添加网络文件按钮
            });
        }

        /// <summary>
        /// 加载扩展功能
        /// </summary>
        private void LoadExtend()
        {
            // The delegate is stored in _proc before the hook is set so it outlives this method.
            _proc = new LowLevelKeyboardProc(HookCallback); // 创建低级键盘钩子回调函数 HookCallback是预定义的方法
            // A hook fed by a LowLevelKeyboardProc sees key presses system-wide, not only while
            // this window has focus.
            _hookID = WindowsHelper.SetHook(_proc); // 创建低级键盘钩子 SetWindowsHookEx是Windows API函数

            // Actions are registered right after the hook; until then _fkCaller is empty and
            // matching keys are ignored.
            LoadFaskKeyModules();//加载快捷键模块       

            // 遍历应用程序扩展资源配置
            foreach (var c in SELBETROEnviroment.MainConfig.ExtendResources.Where(w => w.AppType == 0))
            {
                if (c.AppId == "dcc")
                {
                    continue;
                }

                var mnuitem = new AntdUI.MenuItem() { Text = c.Title, ID = c.AppId };
                if (!string.IsNullOrEmpty(c.Logo))
                {
                    // Logos are resolved under the Data folder next to the application; a missing
                    // file leaves the default SVG icon.
                    var fileName = Path.Combine(AppContext.BaseDirectory, "Data", c.Logo);
                    if (File.Exists(fileName))
                    {
                        // Image.FromFile keeps the logo file locked for as long as the image is
                        // alive.
                        mnuitem.Icon = Image.FromFile(fileName); // 设置应用Logo
                    }
                }
                if (mnuitem.Icon == null)
                {
                    mnuitem.IconSvg = "CoffeeOutlined";  // 设置默认图标
                }
                // Buttons_ItemClick reads this config back from the Tag, using the AppId as the
                // item ID.
                mnuitem.Tag = c; // 设置菜单项关联的标签（扩展资源配置信息）
                mnuButtons.Items.Add(mnuitem); // 将菜单项添加到主菜单
            }
            // First navigation after start: either the login view appears or the DCC view opens
            // directly when the session is already valid.
            ValidLogin(() =>
            {
                tryBringAppToFront("dcc", "简技文控", SELBETROEnviroment.MainConfig.DCCAppUrl + "/Home/AppIndex");
            });
            // The work task provider is registered with this form only after the first navigation
            // has been started.
            AppInitializer.RegeditWorkTaskProvider(this);
        }

        /// <summary>
        /// 加载快捷键模块
        /// </summary>
        private void LoadFaskKeyModules()
        {
            // 快速打开工具列表
            _fkCaller.Add("opentools", () =>
            {
                // This shortcut opens a fresh modal recent-files window each time, separate from
                // the cached one used by RecentlyFile_Click, but sharing the same _targetFiles
                // list.
                new WorkRecentlyFileFrm(_targetFiles, SELBETROEnviroment.AccessToken,
                    (app, sender, e) =>
                {
                }).ShowDialog();
            });
            // Opens a fixed external page through OpenPage, so it only does something on Windows.
            _fkCaller.Add("openvenmore", () =>
             {
                 OpenPage("https://shop.vendor-portal.example");
             });
            // 快捷键打开简技门户
            _fkCaller.Add("openhomepage", () =>
            {
                OpenHomepage();
            });
        }

        /// <summary>
        /// 日志菜单点击事件处理程序
        /// 显示日志框
        /// </summary>
        private void LogMenu_Click(object? sender, EventArgs e)
        {
            // The log window is modal and kept above other windows.
            Form frm = new LogFrm();
            frm.TopMost = true;
            frm.ShowDialog();
        }

        /// <summary>
        /// 退出菜单点击事件处理程序
        /// </summary>
        private void LogoutMenu_Click(object? sender, EventArgs e)
        {
            ExitApp(); // 退出应用程序
        }

        /// <summary>
        /// 主模块点击处理方法
        /// </summary>
        private void Main_Click()
        {
            ValidLogin(() =>
            {
                tryBringAppToFront("desktop", "简技桌面", SELBETROEnviroment.MainConfig.DCCAppUrl + "/Home/Index"); // 切换到简技桌面界面
            });
        }

        /// <summary>
        /// 窗体拖放事件处理程序
        /// </summary>
        private void MainFrm_DragDrop(object? sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// 窗体拖放进入事件处理程序
        /// </summary>
        private void MainFrm_DragEnter(object? sender, DragEventArgs e)
        {
            // Only file drops are accepted; a null data object counts as no files and the drop is
            // refused.
            if (e.Data?.GetDataPresent(DataFormats.FileDrop) ?? false)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None; // 如果不是文件则禁止拖放
            }
        }

        /// <summary>
        /// 窗体关闭事件处理程序
        /// </summary>
        private void MainFrm_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // Runs after any close that was not cancelled, including the one triggered from
            // ExitApp.
            AppInitializer.Close(); // 关闭应用程序资源
        }

        private void MainFrm_FormClosing(object? sender, FormClosingEventArgs e)
        {
            // A user close, such as the title-bar button or Alt+F4, is cancelled and turned into a
            // minimise, which MainFrm_Resize then hides to the tray. Any other close reason
            // cancels _cts and stops and disposes the timer.
            if (e.CloseReason == CloseReason.UserClosing && !_exiting)
            {
                e.Cancel = true; // 取消窗体关闭
                WindowState = FormWindowState.Minimized; // 最小化窗体
            }
            else
            {
                // 触发取消操作
                _cts?.Cancel();
                // 停止定时器
                _timer?.Stop();
                _timer?.Dispose(); // 释放定时器资源

                // 清理资源
                _cts?.Dispose();
            }
        }

        /// <summary>
        /// 窗体加载事件处理程序
        /// </summary>
        private async void MainFrm_Load(object? sender, EventArgs e)
        {
            // The window stays hidden behind the splash while initialisation runs; if anything
            // before Show throws, the finally still closes the splash but the window is not shown.
            Hide(); // 如果是关闭状态  窗口不要显示出来
            // 显示启动闪屏
            SplashHelper.ShowSplash();
            try
            {
                // Modules are initialised with this form before the handle is read; reading Handle
                // creates the window handle if it does not exist yet.
                AppInitializer.InitModules(this); // 初始化应用程序模块
                // The handle is saved as a decimal string; RFServer_Click later overwrites the
                // same slot with "Restart".
                WindowsHelper.SaveMainHanlde($"{this.Handle}"); // 保存主窗体句柄

                // 以异步方式运行应用程序初始化任务，避免阻塞UI线程 确保异步任务完成后再执行后续逻辑
                await AppInitializer.RunAsync();

                // 如果服务器已启动，更新菜单项文本为"停止本地服务"
                if (AppInitializer.CheckServerRun())
                {
                    // The menu starts with the start label, so it is switched to the stop label
                    // only when the local server is already running; RestartDcc_Click later reads
                    // that text to decide what a click does.
                    UpdateMenuInfo("RestartDcc", "停止本地服务", "PoweroffOutlined", null); // 更新菜单项文本和图标
                }
                // Extensions, the keyboard hook and the first navigation are loaded only after
                // RunAsync has finished.
                LoadExtend(); // 加载扩展功能
                Show();
                BringToFront();
            }
            finally
            {
                SplashHelper.CloseSplash();
            }
        }

        /// <summary>
        /// 窗体尺寸变化事件处理程序
        /// </summary>
        private void MainFrm_Resize(object sender, EventArgs e)
        {
            // Resize can still fire while the form is being torn down, so nothing is done then.
            if (IsDisposed || Disposing)
            {
                return;
            }

            // 如果窗口最小化，则隐藏窗口并显示托盘通知
            if (WindowState == FormWindowState.Minimized)
            {
                // Minimising hides the window from the taskbar and shows a tray balloon with a
                // 1000 ms timeout; the tray double-click or balloon click restores it.
                this.Hide(); // 隐藏窗口
                nfy.ShowBalloonTip(1000, "温馨提醒", "简技已经运行在系统托盘中了，可双击打开", ToolTipIcon.Info); // 显示托盘通知
            }
        }

        /// <summary>
        /// 菜单项点击事件处理程序
        /// </summary>
        private void Menus_ItemClick(object sender, AntdUI.ObjectNEventArgs e)
        {
            // Tags are the ids given in InitMenus and compared ignoring case; "RestartDcc" toggles
            // the local server rather than always restarting it.
            string tag = e.Value?.ToString();
            if ("Setting".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                SettingMenu_Click(sender, e); // 设置菜单
            }
            else if ("RestartDcc".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                RestartDcc_Click(); // 重启DCC服务
            }
            else if ("RFServer".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                RFServer_Click(sender, e); // 服务器切换菜单
            }
            else if ("Help".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                Helper_Click(sender, e); // 帮助菜单
            }
            else if ("Exit".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                ExitApp(); // 退出菜单
            }
            else if ("AutoUpdate".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                AutoUpdate_Click(sender, e); // 自动更新菜单
            }
            else if ("About".Equals(tag, StringComparison.OrdinalIgnoreCase))
            {
                About_Click(sender, e); // 关于我们菜单
            }
        }

        /// <summary>
        /// 消息模块点击处理方法
        /// </summary>
        private void Message_Click()
        {
            ValidLogin(() =>
            {
                tryBringAppToFront("message", "我的消息", SELBETROEnviroment.MainConfig.DCCAppUrl + "/Home/MessageIndex"); // 切换到消息界面
            });
        }

        /// <summary>
        /// 主题切换按钮点击事件处理程序
        /// </summary>
        private void Mode_Click(object sender, EventArgs e)
        {
            // 切换暗色主题开关
            AntdUI.Config.IsDark = !AntdUI.Config.IsDark;
            // 应用暗色主题
            Dark = AntdUI.Config.IsDark;
            // Toggle switches the button to its ToggleIconSvg while dark mode is on; raising
            // OnSizeChanged and refreshing makes the form lay out and repaint with the new
            // colours.
            btnMode.Toggle = Dark;
            // 触发窗口尺寸变化事件以更新界面
            OnSizeChanged(e);
            Refresh();
        }

        /// <summary>
        /// 下一页按钮点击事件处理程序
        /// </summary>
        private void Next_Click(object sender, EventArgs e)
        {
            // 遍历所有子控件，找出WebViewApp类型的控件并触发其Next方法
            foreach (object? ct in webContainer.Controls)
            {
                // Next goes to the first WebViewApp in container order, which is not necessarily
                // the one currently in front.
                if (ct is WebViewApp app)
                {
                    app.Next(); // 调用WebViewApp的Next方法
                    break;
                }
            }
        }

        /// <summary>
        /// 托盘通知点击事件处理程序
        /// </summary>
        private void Nfy_BalloonTipClicked(object? sender, EventArgs e)
        {
            // Clicking the balloon restores the window to Normal, unlike ShowWindow which
            // maximises, and saves the floating icon setting as off.
            Show();
            WindowState = FormWindowState.Normal;
            SELBETROEnviroment.MainConfig.FloatingIcon = false;
            SELBETROEnviroment.SaveMainConfig();
        }

        /// <summary>
        /// 托盘图标双击事件处理程序
        /// </summary>
        private void Nfy_DoubleClick(object? sender, EventArgs e)
        {
            // Double-clicking the tray icon does the same as clicking the balloon.
            Show();
            WindowState = FormWindowState.Normal;
            SELBETROEnviroment.MainConfig.FloatingIcon = false;
            SELBETROEnviroment.SaveMainConfig();
        }

        private void OpenHomepage()
        {
            // Without a configured homepage the user only gets a message.
            if (string.IsNullOrEmpty(SELBETROEnviroment.MainConfig.Homepage))
            {
                MessageBox.Show("缺少简技地址配置", "温馨提醒");
                return;
            }
            bool IsLinux = RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
            bool IsWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            bool IsMacOS = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);

            // Only Windows opens the page, through the Edge browser helper; on other platforms
            // nothing happens.
            if (IsWindows)
            {
                WinBrowserHelper.OpenBrowserUrl(SELBETROEnviroment.MainConfig.Homepage, BrowserType.Edge);
            }
            else if (IsLinux)
            {
                return;
            }
        }

        private void OpenPage(string url)
        {
            bool IsLinux = RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
            bool IsWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            bool IsMacOS = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
            // Same platform rule as OpenHomepage: the URL opens in Edge on Windows and is ignored
            // elsewhere.
            if (IsWindows)
            {
                WinBrowserHelper.OpenBrowserUrl(url, BrowserType.Edge);
            }
            else if (IsLinux)
            {
                return;
            }
        }

        /// <summary>
        /// 控制台按钮点击事件处理程序
        /// 以管理员权限运行控制台程序
        /// </summary>
        private void OpenShell_Click(object sender, EventArgs e)
        {
            // The shell program next to the application is started through
            // ProcessHelper.RunAsElevated.
            ProcessHelper.RunAsElevated(Path.Combine(AppContext.BaseDirectory, "DrabeNex.DccShell.exe")); // 使用管理员权限启动控制台程序
        }

        /// <summary>
        /// 上一页按钮点击事件处理程序
        /// </summary>
        private void Prev_Click(object sender, EventArgs e)
        {
            // 遍历所有子控件，找出WebViewApp类型的控件并触发其Prev方法
            foreach (object? ct in webContainer.Controls)
            {
                if (ct is WebViewApp app)
                {
                    app.Prev(); // 调用WebViewApp的Prev方法
                    break;
                }
            }
        }

        /// <summary>
        /// 拉取按钮点击事件处理程序
        /// </summary>
        private async void Pull_Click(object sender, EventArgs e)
        {
            // The awaits below resume on the UI thread, so the progress bar and the button can be
            // updated directly between files.
            if (SELBETROEnviroment.AccessToken == null) // 如果没有访问令牌
            {
                MessageBox.Show("请先登录", "温馨提醒"); // 提示用户登录
                return;
            }

            var targetFiles = TemporaryData.Instance.SelectedMap.Files;
            if (targetFiles == null || targetFiles.Count <= 0) // 如果没有选中文件
            {
                MessageBox.Show("请先选择文件", "温馨提醒"); // 提示用户选择文件
                return;
            }
            // The button stays disabled for the whole batch so a second click cannot start an
            // overlapping pull.
            btnPull.Enabled = false; // 禁用拉取按钮防止重复操作
            progressBar.Visible = true; // 显示进度条

            try
            {
                //选中若干目录，拉取其下所有文件（即拉取当前目录的同时包含子目录的文件）
                var lpfStorage = new LocalProjectFileStorage(new UIRequestHandler(this));
                bool allSuccess = true;
                var names = new List<string>();
                foreach (var current in targetFiles)
                {
                    // The bar is reset before each file, so it shows progress of the current file
                    // rather than of the whole batch.
                    progressBar.Value = 0;//拉取前先置0值
                    // Files are pulled one at a time in selection order; a failure is logged, its
                    // LocalFileName recorded, and the loop goes on.
                    var result = await lpfStorage.Pull(current, this, progressBar); //拉取文件
                    if (result.IsError) // 如果拉取失败
                    {
                        LogHelper.Error("拉取文件" + current.LocalFileName + "失败：" + result.Message); // 记录错误消息
                        names.Add(current.LocalFileName);
                        if (allSuccess)
                        {
                            allSuccess = false;
                        }
                    }
                }

                if (allSuccess)
                {
                    MessageBox.Show("拉取成功!" , "温馨提醒"); // 显示成功消息
                }
                else
                {
                    // Failed names are joined with ',', e.g. two failures give "a.dwg,b.pdf" in
                    // the error box.
                    MessageBox.Show("部分文件拉取失败：" + string.Join(",", names), "提示", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("拉取失败:" + ex.Message, "温馨提醒"); // 显示错误消息
                LogHelper.Error(ex, "拉取失败");
            }
            finally
            {
                // Runs after every await has finished or an exception was caught, so the bar and
                // the button are always restored.
                progressBar.Visible = false; // 隐藏进度条
                btnPull.Enabled = true; // 重新启用拉取按钮
            }
        }

        /// <summary>
        /// 最近文件按钮点击事件处理程序
        /// </summary>
        private void RecentlyFile_Click(object sender, EventArgs e)
        {
            ValidLogin(() =>
            {
                // With an empty container or the login view still present, the DCC view is opened
                // before the recent-files window.
                if (webContainer.Controls.Count == 0 || webContainer.Controls.ContainsKey("Login")) // 如果当前是登录界面
                {
                    tryBringAppToFront("dcc", "简技文控", SELBETROEnviroment.MainConfig.DCCAppUrl + "/Home/AppIndex"); // 尝试切换到DCC界面
                }
                // One recent-files window is kept in workRecentlyFileFrm; a live one is brought to
                // the front, and a new one is created only after the previous one was disposed.
                if (workRecentlyFileFrm != null && !workRecentlyFileFrm.IsDisposed)
                {
                    workRecentlyFileFrm.BringToFront();
                }
                else
                {
                    // The window receives the _targetFiles list itself and the token current at
                    // creation; its callback does nothing.
                    workRecentlyFileFrm = new WorkRecentlyFileFrm(_targetFiles, SELBETROEnviroment.AccessToken,
                        (app, a, b) =>
                        {
                        }); // 实例化最近文件窗体
                    workRecentlyFileFrm.Show();
                }
            });
        }

        /// <summary>
        /// 重置缓存按钮点击事件处理程序
        /// </summary>
        private async void ResetCache_Click(object sender, EventArgs e)
        {
            // Each WebViewApp clears its browser data in turn; the login view is not a WebViewApp
            // and is left alone. The token is then cleared and doLogout shows a fresh login view.
            if (MessageBox.Show("删除缓存后需要重新登录，确定？", "温馨提醒", MessageBoxButtons.OKCancel) == DialogResult.OK) // 询问用户是否确认清除缓存
            {
                // 遍历所有子控件，找出WebViewApp类型的控件并清除浏览器数据
                foreach (object? ct in webContainer.Controls)
                {
                    if (ct is WebViewApp app)
                    {
                        await app.ClearData(); // 清除WebViewApp的浏览器数据
                    }
                }
                SELBETROEnviroment.AccessToken = null; // 清空访问令牌
                doLogout(); // 执行登出操作
                MessageBox.Show("缓存已清空", "温馨提醒");
            }
        }

        /// <summary>
        /// 重置客户端按钮点击事件处理程序
        /// </summary>
        private void ResetClient_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("本次操作会重置数据目录及清空本地工作目录，确定执行？", "温馨提醒", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // The recent-file list and the work-folder mappings are reset before the folder
                // itself is deleted.
                RecentlyFileManager.Instance.Reset();
                WorkFileMappingMonitorManager.Instance.Reset();
                // 本地文件路径
                var localWorkFilePath = SELBETROEnviroment.GetWorkDir();
                if (Directory.Exists(localWorkFilePath))
                {
                    // The work folder (the "dcc" DCWorkDir, by default Storage next to the
                    // application) is deleted with all its contents and recreated empty; when it
                    // does not exist, nothing is created.
                    Directory.Delete(localWorkFilePath, true);
                    Directory.CreateDirectory(localWorkFilePath);
                }
                MessageBox.Show("重置成功", "温馨提醒");
            }
        }

        /// <summary>
        /// 重启DCC服务按钮点击事件处理程序
        /// </summary>
        private void RestartDcc_Click()
        {
            // The menu text is the only record of the server state. Example: when Load found the
            // server running the text is the stop label, so a click asks to stop it and then
            // switches the label to start.
            var menu = GetMenuInfo("RestartDcc");
            if (menu != null)
            {
                if (menu.Text == "停止本地服务")
                {
                    if (MessageBox.Show(this, "是否确定要停止文控本地服务?", "询问", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        return;
                    }
                    UpdateMenuInfo("RestartDcc", "开始本地服务", "PlaySquareOutlined", null); // 更新菜单项文本和图标
                    // The user is logged out before the local server stops.
                    doLogout(); // 执行登出操作
                    AppInitializer.StopServer(); // 停止服务器
                    MessageBox.Show("文控本地服务已停止", "温馨提醒");
                }
                else
                {
                    if (MessageBox.Show(this, "是否确定要启动文控本地服务?", "询问", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        return;
                    }
                    // The server is started first and the label switched to stop afterwards; when
                    // it cannot be started (RunServer has said why) nothing changes.
                    if (AppInitializer.RunServer() == null) return; // 启动服务器
                    UpdateMenuInfo("RestartDcc", "停止本地服务", "PoweroffOutlined", null); // 更新菜单项文本和图标
                    MessageBox.Show("文控本地服务启动成功", "温馨提醒");
                }
            }
        }

        /// <summary>
        /// RFServer菜单项点击事件处理程序
        /// 选择文控服务器
        /// </summary>
        private void RFServer_Click(object? sender, EventArgs e)
        {
            // Any result other than OK leaves the server, title and mapping unchanged.
            var r = AppInitializer.SelectServerUri(); // 切换RFSERVER地址 弹出云RFSERVER地址选择对话框
            if (r != DialogResult.OK) // 如果用户未选择确认
            {
                return; // 不执行切换操作
            }

            // The title is rebuilt from the saved template, here with the new server's Host.
            Text = _titleTPL + "-当前文控服务器：" + SELBETROEnviroment.CurrentOS.Host; // 更新窗体标题
            // The work-folder mapping for the new server is created before the client restarts.
            AppInitializer.CreateMapping(); // 创建工作目录映射
            MessageBox.Show("切换服务器后，需要重启客户端。", "温馨提醒"); // 提示用户需要重启客户端
                                                                          // 切换成功后重启
            var currentbin = System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName; // 获取当前进程模块文件名
            // Stores "Restart" in the slot that normally holds the main window handle.
            WindowsHelper.SaveMainHanlde("Restart"); // 标记为重启状态
            // Exit without confirmation; Application.Exit does not end the process at once, so the
            // restart call below still runs with the path of the current executable.
            ExitApp(false); // 退出应用程序
            AppInitializer.RestartRufang(currentbin); // 重启简技文控客户端
        }

        /// <summary>
        /// RFWeb菜单项点击事件处理程序
        /// 打开文控网站
        /// </summary>
        private void RFWeb_Click(object? sender, EventArgs e)
        {
            bool IsLinux = RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
            bool IsWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            bool IsMacOS = RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
            // 在操作系统的默认程序中，打开指定Url

            if (IsWindows)
            {
                // The product site opens in Edge on Windows only; other platforms do nothing.
                WinBrowserHelper.OpenBrowserUrl("https://www.product-site.example", BrowserType.Edge);
            }
            else if (IsLinux)
            {
                return;
            }
        }

        /// <summary>
        /// 扫描按钮点击事件处理程序
        /// </summary>
        private void Scan_Click(object sender, EventArgs e)
        {
            ValidLogin(() =>
            {
                // Only makes sure the DCC view is open in front of an empty container or a
                // remaining login view.
                if (webContainer.Controls.Count == 0 || webContainer.Controls.ContainsKey("Login")) // 如果当前是登录界面
                {
                    tryBringAppToFront("dcc", "简技文控", SELBETROEnviroment.MainConfig.DCCAppUrl + "/Home/AppIndex"); // 尝试切换到DCC界面
                }
            });
        }

        /// <summary>
        /// 服务器状态按钮点击事件处理程序
        /// 显示服务器状态信息
        /// </summary>
        private void ServerState_Click(object? sender, EventArgs e)
        {
            // The text is fixed; reachability is shown by the button's Enabled state, which
            // UpdateServerState clears when a check fails, so a click can only happen while the
            // last check succeeded.
            MessageBox.Show("文控服务端状态正常", "温馨提醒");
        }

        /// <summary>
        /// 设置菜单可见性
        /// </summary>
        /// <param name="visible">是否可见</param>
        private void SetMenusVisible(bool visible = false)
        {
            // Buttons are shown only when asked for and a token exists; calling with no argument
            // hides them all.
            var v = visible && SELBETROEnviroment.AccessToken != null; // 只有在有访问令牌且需要显示时才显示
            var btns = new AntdUI.Button[]
            {
                 btnPrev,
                 btnAddFileOrDirectory,
                 btnNext,
                 btnPull,
                 btnPush,
                 btnExportFile,
                 btnRecentlyFile,
                 btnCertify,
                 btnAnnotation,
                 btnDownload,
                 btnReplace,
                 btnCollaboration,
                 btnDeliveryList,
                 btnPrint
            };

            // 遍历按钮并设置其可见性
            foreach (var btn in btns)
            {
                if (btn != null)
                {
                    if (v)
                    {
                        btn.Show(); // 显示按钮
                    }
                    else
                    {
                        btn.Hide(); // 隐藏按钮
                    }
                }
            }
        }

        /// <summary>
        /// 设置消息提示
        /// 检查是否有待确认消息等
        /// </summary>
        private void SetMsgAlert(DccShare.AjaxResult result)
        {
            // Every call replaces the user name on the button with the pending-message label,
            // whatever the result code.
            string st = "待确认消息"; // 默认状态信息
            btnUser.Text = st; // 设置用户按钮文本
            // 如果结果为路径找不到，则用户按钮文字为灰
            if (result.Code == 404)
            {
                // A 404 result greys the label; any other code turns it back to black only if it
                // is currently grey. Example: 404 then 200 gives grey, then black.
                if (btnUser.ForeColor != Color.Gray)
                {
                    btnUser.ForeColor = Color.Gray;
                }
            }
            else
            {
                if (btnUser.ForeColor == Color.Gray)
                {
                    btnUser.ForeColor = Color.Black;
                }
            }
        }

        /// <summary>
        /// 设置菜单项点击事件处理程序
        /// 显示设置对话框
        /// </summary>
        private void SettingMenu_Click(object? sender, EventArgs e)
        {
            // 以置顶对话框方式显示设置窗体
            Form frm = new SettingFrm();
            frm.TopMost = true;
            frm.ShowDialog();
        }

        /// <summary>
        /// 定时器事件处理程序
        /// 周期性检查服务器状态
        /// </summary>
        private void Timer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            // The check runs on the timer thread so the UI is not blocked; only the result is
            // marshalled. Elapsed can fire again while an earlier check is still running, since
            // the timer does not wait for its handler.
            var status = ServerSearcher.Instance.CheckOS(SELBETROEnviroment.MainConfig.RFServerUri); // 检查文控云服务状态
            // 如果当前线程不是创建控件的线程
            if (this.InvokeRequired)
            {
                // 使用Invoke方法将操作委托到创建控件的线程中执行
                this.Invoke(new Action(() => UpdateServerState(status))); // 调用UpdateServerState方法更新服务器状态
            }
            else
            {
                // 直接在当前线程中更新服务器状态
                UpdateServerState(status); // 调用UpdateServerState方法更新服务器状态
            }
        }

        /// <summary>
        /// 工具模块点击处理方法
        /// </summary>
        private void Tools_Click()
        {
            ValidLogin(() =>
            {
                // Opens the tools module under the fixed name "tool".
                tryBringAppToFront("tool", "工具和智能体", SELBETROEnviroment.MainConfig.DCCAppUrl + "/Home/ToolIndex"); // 切换到工具界面
            });
        }

        /// <summary>
        /// 尝试将指定名称的应用带到前台显示
        /// </summary>
        /// <param name="name">应用名称</param>
        /// <param name="title">窗体标题</param>
        /// <param name="url">页面URL</param>
        /// <returns>WebViewApp实例</returns>
        private WebViewApp tryBringAppToFront(string name, string title, string url)
        {
            // 遍历所有子控件，将非目标控件设为不可见
            foreach (object? c in webContainer.Controls)
            {
                // Only WebViewApp children are hidden; the login view is not a WebViewApp and
                // keeps its visibility.
                var ctl = c as WebViewApp;
                if (ctl != null && ctl.Name != name)
                {
                    ctl.Visible = false; // 设置非目标控件不可见
                }
            }

            // 尝试获取已存在的WebViewApp控件 将目标控件设为可见
            var app = tryGetWebView(name);
            if (app == null) // 如果控件不存在 
            {
                app = new WebViewApp() { Name = name, Title = title, Dock = DockStyle.Fill }; // 创建新的WebViewApp控件
                // The tool-button handler is attached once, when the view is created.
                app.OnDCCToolButtonsChange += App_OnDCCToolButtonsChange; // 注册工具按钮变化事件处理程序
                webContainer.Controls.Add(app); // 将控件添加到Web容器
                // The URL is loaded only for a new view; an existing view is shown as it is.
                // Example: clicking DCC twice shows the same page without reloading AppIndex.
                app.OpenWeb(url); // 打开Web页面
            }
            app.Show(); // 显示控件
            app.BringToFront(); // 将控件带到前台
            return app;
        }

        /// <summary>
        /// 工具按钮变化事件处理程序
        /// </summary>
        /// <param name="urlType">URL类型</param>
        /// <param name="show">是否显示</param>
        private void App_OnDCCToolButtonsChange(UrlType urlType, bool show)
        {
            //先隐藏所有按钮
            var btns = new AntdUI.Button[]
            {
                       btnAddFileOrDirectory,
                       btnPrint ,
                       btnPull,
                       btnPush ,
                       btnExportFile,
                       btnCertify,
                       btnDownload,
                       btnReplace,
                       btnAnnotation,
                       btnCollaboration,
                       btnAnnotation,
                       btnDeliveryList


            };
            // Every tool button in the list is hidden first, then the set chosen by urlType is
            // shown or hidden according to show; Prev, Next and RecentlyFile are never touched
            // here.
            foreach (var btn in btns)
            {
                if (btn != null)
                {
                    btn.Hide(); // 隐藏所有按钮
                }
            }
            switch (urlType)
            {
                case UrlType.Approve:
                    // Approve pages get only the annotation button.
                    btns = new AntdUI.Button[] { btnAnnotation }; // 显示批注按钮
                    break;

                case UrlType.FileList:
                    // File-list pages get nine buttons; Print and Annotation stay hidden.
                    btns = new AntdUI.Button[]
                    {
                       btnAddFileOrDirectory,// 添加文件或者本目录下文件
                       btnPull,
                       btnPush ,
                       btnExportFile,
                       btnCertify,
                       btnDownload,
                       btnReplace,
                       btnCollaboration,
                       btnDeliveryList

                    };
                    break;

                case UrlType.All:
                    btns = new AntdUI.Button[]
                    {
                       btnAddFileOrDirectory,
                       btnPrint ,
                       btnPull,
                       btnPush ,
                       btnExportFile,
                       btnCertify,
                       btnDownload,
                       btnReplace,
                       btnAnnotation,
                       btnCollaboration,
                       btnAnnotation,
                       btnDeliveryList
                    };
                    break;
                // For any other urlType btns still holds the full list from above, so show true
                // makes every tool button visible.
                default:
                    break;
            }

            foreach (var btn in btns)
            {
                if (btn != null)
                {
                    if (show)
                    {
                        btn.Show(); // 显示按钮
                    }
                    else
                    {
                        btn.Hide(); // 隐藏按钮
                    }
                }
            }
        }

        /// <summary>
        /// 尝试获取指定名称的WebViewApp控件
        /// </summary>
        /// <param name="name">控件名称</param>
        /// <returns>WebViewApp实例或null</returns>
        private WebViewApp? tryGetWebView(string name)
        {
            // Returns the first child whose Name matches, whether it is visible or not, or null
            // when none does.
            WebViewApp? app = null; // 初始化应用程序实例
            // 遍历容器中的所有控件，查找指定名称的控件
            foreach (Control ctl in webContainer.Controls)
            {
                if (ctl.Name == name) // 如果控件名称匹配
                {
                    app = (WebViewApp)ctl; // 转换控件类型
                    break; // 跳出循环
                }
            }
            return app; // 返回找到的应用程序实例
        }

        /// <summary>
        /// 更新菜单项信息
        /// </summary>
        /// <param name="id">菜单项ID</param>
        /// <param name="text">显示文本</param>
        /// <param name="iconSvg">图标</param>
        /// <param name="enabled">启用状态</param>
        private void UpdateMenuInfo(string id, string text, string? iconSvg, bool? enabled)
        {
            // Only the first item whose Tag equals id is updated; an empty iconSvg keeps the
            // current icon and a null enabled leaves Enable unchanged.
            foreach (AntdUI.SelectItem t in btnMenus.Items)
            {
                if (t != null && (t.Tag).Equals(id))
                {
                    t.Text = text; // 更新文本
                    if (!string.IsNullOrEmpty(iconSvg))
                    {
                        t.IconSvg = iconSvg; // 更新图标
                    }
                    if (enabled == null)
                    {
                        break; // 如果enabled为null则跳出循环
                    }
                    t.Enable = enabled.Value; // 设置启用状态
                    break; // 跳出循环
                }
            }
        }

        /// <summary>
        /// 更新服务器状态显示
        /// </summary>
        /// <param name="result">服务器状态结果</param>
        private void UpdateServerState(DccShare.AjaxResult<OSInfo> result)
        {
            // The timer can still deliver a result while the form is torn down, so a disposed form
            // is left alone.
            if (IsDisposed)
            {
                return; // 如果窗体已释放则不执行后续操作
            }
            // Enabled only when a result came back, was not an error and carried server data.
            serverState.Enabled = result != null && !result.IsError && result.Data != null; // 设置服务器状态按钮的启用状态
        }

        /// <summary>
        /// 添加文件包含子目录点击事件处理程序
        /// </summary>
        public async void AddFilesIncludeChild_Click(object? sender, EventArgs e)
        {
            var app = tryGetWebView("dcc");
            if (app == null)
            {
                MessageBox.Show("当前窗口不是文控窗口，请切换至文控窗口", "温馨提醒");
                return;
            }
            //判断当前选中目录是否为空
            if (string.IsNullOrEmpty(TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ID))
            {
                MessageBox.Show("请先选中目录", "温馨提醒");
                return;
            }
            var localmap = WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.MainConfig.RFServerUri);
            if (localmap == null)
            {
                MessageBox.Show("请先选择服务器", "温馨提醒");
                return;
            }
            if (fbd.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                var fileDto = GetNewFileDto("添加其下所有文件与子目录");
                if (fileDto == null)
                {
                    return;
                }
                // Every file under the chosen folder, subfolders included, is flattened into one
                // list and added to the selected catalog without recreating subfolders; the list
                // is reversed, so the last path found is added first.
                var files = Enumerable.Reverse(Directory.GetFiles(fbd.SelectedPath, "*.*", SearchOption.AllDirectories)).ToArray();
                var storage = new LocalProjectFileStorage(new UIRequestHandler(this));
                foreach (var file in files)
                {
                    // Each file is added and then published at once; a failed add is skipped
                    // quietly, while an exception ends the loop and leaves earlier files added.
                    var result = await storage.AddLocalFile(file, fileDto);

                    // 在每次成功添加文件后立即发布
                    if (!result.IsError && result.Data != null)
                    {
                        await PublishFileAsync(result.Data.ID); // 直接调用发布
                    }
                }
                // The DCC view is refreshed once after all files, not after each one.
                app.RefreshApp();
            }
            catch (Exception ex)
            {
                MessageBox.Show("添加文件到本地仓库出错:" + ex.Message, "温馨提醒");
            }
        }

        // 通过WebView注入脚本来完成文件发布
        private async Task PublishFileAsync(string fileId, Action successCallback = null)
        {
            // Without a DCC view nothing is published. The script calls window.top.addAndPublish
            // with the file ID when the page defines it and otherwise only writes to the browser
            // console.
            var app = tryGetWebView("dcc");
            if (app == null) return;
            try
            {
                var script = $@"
                (function() {{
                    var projectFile = layui.define ? layui.cache.modules.projectFile : null;
                    if (typeof window.top.addAndPublish === 'function') {{
                        window.top.addAndPublish('{fileId}', function(success) {{
                            if (success) console.log('文件发布成功: {fileId}');
                        }});
                    }} else {{
                        console.log('addAndPublish 方法未找到');
                    }}
                }})();
            ";

                // ExecuteScriptAsync finishes when the script has run, not when the page's publish
                // callback reports success.
                await app.GetWebBrowser().CoreWebView2.ExecuteScriptAsync(script);
            }
            catch (Exception exx)
            {
                // A failed publish is only logged, so the add loop that called this keeps going.
                LogHelper.Error(exx, $"发布文件失败: {fileId}");
            }
        }

        /// <summary>
        /// 添加目录点击事件处理程序
        /// </summary>
        public async void AddDirectory_Click(object? sender, EventArgs e)
        {
            var app = tryGetWebView("dcc");
            if (app == null)
            {
                MessageBox.Show("当前窗口不是文控窗口，请切换至文控窗口", "温馨提醒");
                return;
            }
            //判断当前选中目录是否为空
            if (string.IsNullOrEmpty(TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ID))
            {
                MessageBox.Show("请先选中目录", "温馨提醒");
                return;
            }
            var localmap = WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.MainConfig.RFServerUri);
            if (localmap == null)
            {
                MessageBox.Show("请先选择服务器", "温馨提醒");
                return;
            }
            if (fbd.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                var fileDto = GetNewFileDto("添加目录");
                if (fileDto == null)
                {
                    return;
                }
                // The top level starts with an empty parent ID; every directory created passes its
                // own ID to its files and subfolders.
                await AddDirectoryAndFiles(fbd.SelectedPath, fileDto);
                // The DCC view is refreshed once after the whole tree has been added.
                app.RefreshApp();
            }
            catch (Exception ex)
            {
                MessageBox.Show("添加文件到本地仓库出错:" + ex.Message, "温馨提醒");
            }
        }

        private NewFileDto GetNewFileDto(string title)
        {
            var ctl = new NewFileForm();
            ctl.SetTitle(title);
            // The new-file form is modal and owned by this window; cancelling returns null, and
            // every caller stops quietly on null.
            if (ctl.ShowDialog(this) != DialogResult.OK)
            {
                return null;
            }
            return ctl.GetNewFileDto();
        }

        /// <summary>
        /// 添加目录及其文件
        /// </summary>
        private async Task AddDirectoryAndFiles(string path, DccShare.NewFileDto fileDto, string parentId = "")
        {
            // Each recursion level creates its own storage object.
            var storage = new LocalProjectFileStorage(new UIRequestHandler(this)); // 创建本地项目文件存储对象，并传入UI请求处理器
            // When a directory cannot be created, the failure is logged and its whole subtree,
            // files and subfolders, is skipped.
            var result = await storage.AddDirectory(path, parentId); // 添加目录
            if (result?.Data == null) // 如果添加目录失败
            {
                LogHelper.Error("创建目录失败：" + path + " ,消息:" + result?.Message); // 记录错误消息
                return;
            }

            // The new directory's ID becomes the parent of its files and subfolders.
            string catId = result.Data.ID; // 获取新创建目录的ID
            // 遍历目录中的所有文件并添加
            foreach (var file in Enumerable.Reverse(Directory.GetFiles(path)))
            {
                // Per-file failures are logged and the loop continues, unlike AddFiles_Click where
                // one exception stops the rest.
                try
                {
                    var result1 = await storage.AddLocalFile(file, fileDto, catId); // 添加本地文件
                    // 在每次成功添加文件后立即发布
                    if (!result1.IsError && result1.Data != null)
                    {
                        await PublishFileAsync(result1.Data.ID); // 直接调用发布
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "添加文件失败：" + file + "，错误：" + ex.Message); // 记录错误消息
                }
            }
            // 递归添加子目录
            foreach (var dd in Enumerable.Reverse(Directory.GetDirectories(path)))
            {
                // Recursion is depth-first and siblings are visited in reversed order. Example:
                // folder P with subfolders A and B creates P, adds P's files, then handles all of
                // B before A.
                await AddDirectoryAndFiles(dd, fileDto, catId); // 递归调用添加子目录
            }
        }

        /// <summary>
        /// 添加文件点击事件处理程序
        /// </summary>
        public async void AddFiles_Click(object? sender, EventArgs e)
        {
            var app = tryGetWebView("dcc");
            if (app == null)
            {
                MessageBox.Show("当前窗口不是文控窗口，请切换至文控窗口", "温馨提醒");
                return;
            }
            //判断当前选中目录是否为空
            if (string.IsNullOrEmpty(TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ID))
            {
                MessageBox.Show("请先选中目录", "温馨提醒");
                return;
            }
            // ofd is a shared field, so its filter and file name are reset before every use;
            // several files may be picked.
            ofd.Filter = "(*.*)|*.*"; // 设置文件过滤器
            ofd.FileName = string.Empty; // 清空文件名
            ofd.Multiselect = true; // 允许多选
            if (ofd.ShowDialog() != DialogResult.OK) // 如果用户未选择文件
            {
                return; // 退出方法
            }

            var lpfStorage = new LocalProjectFileStorage(new UIRequestHandler(this)); // 创建本地项目文件存储对象，并传入UI请求处理器
            try
            {
                var fileDto = GetNewFileDto("添加本地文件");
                if (fileDto == null)
                {
                    return;
                }

                // Files are processed in reverse of the order the dialog returned them.
                var filesToProcess = Enumerable.Reverse(ofd.FileNames).ToArray();
                foreach (string file in filesToProcess) // 遍历选中的每个文件
                {
                    // An exception from any file stops the remaining ones; files already added
                    // stay added, and the catch logs and reports the error.
                    var result = await lpfStorage.AddLocalFile(file, fileDto); // 添加本地文件
                    // 在每次成功添加文件后立即发布
                    if (!result.IsError && result.Data != null)
                    {
                        await PublishFileAsync(result.Data.ID); // 直接调用发布
                    }
                }
                app.RefreshApp(); // 刷新应用界面
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "添加本地文件失败");
                MessageBox.Show("添加文件到本地仓库出错:" + ex.Message, "温馨提醒"); // 显示错误消息
            }
        }

        /// <summary>
        /// 添加网络文件点击事件处理程序
        /// </summary>
        public async void AddNetFiles_Click(object? sender, EventArgs e)
        {
            var app = tryGetWebView("dcc");
            if (app == null)
            {
                MessageBox.Show("当前窗口不是文控窗口，请切换至文控窗口", "温馨提醒");
                return;
            }
            //判断当前选中目录是否为空
            if (string.IsNullOrEmpty(TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ID))
            {
                MessageBox.Show("请先选中目录", "温馨提醒");
                return;
            }
            // The network-file dialog fetches the file first; only on OK are the new-file details
            // asked for and the path it reports added.
            var frm = new NetFileFrm();
            if (frm.ShowDialog() == DialogResult.OK)
            {
                //代表在线文件下载成功，将下载信息添加到本地目录中
                var fileDto = GetNewFileDto("添加网络文件");
                if (fileDto == null)
                {
                    return;
                }
                var lpfStorage = new LocalProjectFileStorage(new UIRequestHandler(this)); // 创建本地项目文件存储对象，并传入UI请求处理器
                try
                {
                    var result = await lpfStorage.AddLocalFile(frm.DownloadFIlepath, fileDto); // 添加本地文件
                    // 在成功添加文件后立即发布
                    if (!result.IsError && result.Data != null)
                    {
                        await PublishFileAsync(result.Data.ID); // 直接调用发布
                    }
                    // The DCC view is refreshed even when adding the fetched file failed without
                    // throwing.
                    app.RefreshApp(); // 刷新应用界面
                }
                catch (Exception ex)
                {
                    MessageBox.Show("添加文件到本地仓库出错:" + ex.Message, "温馨提醒"); // 显示错误消息
                }
            }
        }

        /// <summary>
        /// 用户按钮点击事件处理程序（设计器已绑定 btnUser.Click）
        /// After the login check, opens the user's own pages (personal info and password change on
        /// the web app) in UserInfoForm, one window at a time.
        /// </summary>
        private void User_Click(object sender, EventArgs e)
        {
            ValidLogin(() =>
            {
                var open = Application.OpenForms.OfType<UserInfoForm>().FirstOrDefault();
                if (open != null)
                {
                    open.Activate();
                    return;
                }
                new UserInfoForm(SELBETROEnviroment.MainConfig.DCCAppUrl) { Owner = this }.Show();
            });
        }

        /// <summary>
        /// 验证登录状态
        /// 如果未登录则显示登录界面，否则执行登录成功回调
        /// </summary>
        /// <param name="loginSuccessCall">登录成功回调</param>
        private void ValidLogin(Action loginSuccessCall)
        {
            // Login counts as valid only when a token exists and the current session check returns
            // no error; the session is checked again on every call.
            bool validLogin = false;
            // 检查是否有访问令牌且会话有效
            if (SELBETROEnviroment.AccessToken != null && !ServerSearcher.Instance.GetCurrentSession().IsError)
            {
                validLogin = true; // 设置有效登录标志
            }

            if (!validLogin)
            {
                // An existing login view is given the new callback instead of a second view being
                // created; on success it removes the login view and then runs the action.
                if (webContainer.Controls.ContainsKey("Login")) // 如果已有登录控件 检查是否已有登录控件
                {
                    ((webContainer.Controls.Find("Login", false)[0] as LoginViewApp))?.ResetLoginSuccess(() =>
                    {
                        RenderCurrentUser();
                        webContainer.Controls.RemoveByKey("Login");
                        loginSuccessCall();
                    });
                }
                else
                {
                    // An invalid session discards every hosted module before the login view is
                    // added.
                    webContainer.Controls.Clear(); // 清空Web容器
                    var loginApp = new LoginViewApp(() =>
                    {
                        RenderCurrentUser(); // 渲染当前用户信息
                        loginSuccessCall(); // 执行登录成功回调
                    })
                    { Name = "Login", Title = "登录", Dock = DockStyle.Fill }; // 创建登录界面
                    webContainer.Controls.Add(loginApp); // 添加到Web容器
                    loginApp.Show(); // 显示登录界面
                    loginApp.OpenLoginWeb(SELBETROEnviroment.MainConfig.DCCAppUrl); // 打开登录页面
                }
            }
            else
            {
                // With a valid session any leftover login view is removed before the action runs.
                if (webContainer.Controls.ContainsKey("Login")) // 如果当前是登录界面
                {
                    webContainer.Controls.RemoveByKey("Login");
                }
                loginSuccessCall(); // 执行登录成功回调
            }
        }

        /// <summary>
        /// 官网模块点击处理方法
        /// </summary>
        private void WebHome_Click()
        {
            // The homepage opens inside the container under the name "homepage" without any login
            // check.
            if (string.IsNullOrEmpty(SELBETROEnviroment.MainConfig.Homepage))
            {
                MessageBox.Show("缺少官网地址", "温馨提醒"); // 显示错误消息
                return;
            }

            tryBringAppToFront("homepage", "官网", SELBETROEnviroment.MainConfig.Homepage ?? ""); // 直接在应用界面中打开官网
        }
    }
}

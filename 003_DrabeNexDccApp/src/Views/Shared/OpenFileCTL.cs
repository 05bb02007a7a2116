/*
 * Downloads one file into the mapped local work folder, opens it, and shows progress and status on
 * a single row. The constructor finds the work-directory mapping for the configured server.
 * DownloadAndOpen then starts a background task that fetches either a project file by its id or a
 * personal file by its type and query values. The fields _filePath, _downloadFile and
 * _openFileStatus pass the result on to the Open File and Open Folder buttons. A project file is
 * compared with the server copy by file name and MD5 and is downloaded only when they differ. All
 * UI updates go through SetMessage and SetProcessValue, which move back to the UI thread because
 * the download runs off it.
 */
using AntdUI;
using DrabeNex.DccApp.Components.FileAssociation;
using DrabeNex.DccApp.Components.RecentlyFile;
using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
using DrabeNex.DccApp.Modules;
using DrabeNex.DccApp.Utility;
using DrabeNex.DccCore;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;

namespace DrabeNex.DccApp.Views.Shared
{
    /// <summary>
    /// A fixed 419 by 70 row built in InitializeComponent: a title alert with a checkbox on the
    /// left, three icon buttons on the right and a progress bar docked at the bottom.
    /// </summary>
    public class OpenFileCTL : UserControl
    {
        #region 字段
        /// <summary>
        /// When false, a finished download stops at Downloaded, and the user opens the file with
        /// the Open File button, which reads _downloadFile.
        /// </summary>
        private bool _autoOpen = true;
        /// <summary>
        /// Server gateway used for file info, physical-file checks, local path rendering and the
        /// transfer itself; each row builds its own around the form passed to the constructor.
        /// </summary>
        private BaseModule _module;
        /// <summary>
        /// Local path of the current file. DownloadAndOpen and DownloadFileAsync write it; the
        /// public OpenFile reads it, and the folder button falls back to it when _downloadFile is
        /// unset.
        /// </summary>
        private string _filePath = "";
        /// <summary>
        /// Project file id; a non-blank value selects the project-file branch of DownloadAndOpen
        /// and takes priority over _type.
        /// </summary>
        private string _id = "";
        private Color _leftBorderColor = Color.Gray;
        private int _leftBorderWidth = 2;
        /// <summary>
        /// Starts at Un and moves through Downloading, DownloadFailed, Downloaded, Opened or
        /// OpenFailed; the public OpenFile checks it to refuse opening during a download.
        /// </summary>
        private OpenFileStatus _openFileStatus;
        /// <summary>
        /// Query values for the personal-file branch; only name and fileName are read, and missing
        /// keys become empty strings.
        /// </summary>
        private NameValueCollection _parameters;
        /// <summary>
        /// After an automatic open of a project file, true leaves the file read-only and false
        /// makes it writable.
        /// </summary>
        private bool _readOnly = true;
        private bool _selected;
        /// <summary>
        /// Handed to the file association manager each time a file is opened.
        /// </summary>
        private Action<Process, string> _started;
        /// <summary>
        /// Its token goes to the download methods, which check IsCancellationRequested only after
        /// the transfer returns.
        /// </summary>
        private CancellationTokenSource _taskTokenSource;
        //与当前工作目录匹配上的映射路径
        private WorkDirectoryMapping _hostMapping;
        /// <summary>
        /// Business type of a personal file; used only when _id is blank.
        /// </summary>
        private string _type = "";

        /// <summary>
        /// Null until a download finishes. A personal file then stores a one-item Tuple holding its
        /// path; a project file stores a three-item Tuple of path, project and server file info.
        /// The click handlers branch on which shape is stored.
        /// </summary>
        private object _downloadFile;
        #endregion 字段
        /// <summary>
        /// When the mapping lookup for the configured server URI yields null, _hostMapping stays
        /// null and DownloadAndOpen refuses to run.
        /// </summary>
        public OpenFileCTL(Form dtFrm, string id, string type,
                NameValueCollection parameters,
                bool readOnly = true,
                bool autoOpen = true,
                Action<Process, string> started = null)
        {
            InitializeComponent();
            _id = id;
            _type = type;
            _parameters = parameters;
            _selected = false;
            _module = new BaseModule(new UIRequestHandler(dtFrm));
            _taskTokenSource = new CancellationTokenSource();
            _readOnly = readOnly;
            _autoOpen = autoOpen;
            _openFileStatus = OpenFileStatus.Un;
            _started = started;
            _hostMapping = WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.MainConfig.RFServerUri);
        }
        /// <summary>
        /// Raised from the background task after any download that was not cancelled, with the file
        /// id and local path, even when the result reports an error.
        /// </summary>
        public event FileDownloaded OnFileDownloaded;
        #region 属性
        public string FileBizType
        {
            get { return _type; }
        }
        public string FileId
        {
            get { return _id; }
        }

        public OpenFileStatus OpenFileStatus
        {
            get { return _openFileStatus; }
        }

        /// <summary>
        /// Reads the row checkbox directly.
        /// </summary>
        public bool Selected
        {
            get { return chkSelect.Checked; }
        }
        #endregion 属性
        #region 方法
        /// <summary>
        /// 下载并打开文件
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public AjaxResult DownloadAndOpen(params string[] args)
        {
            //安全校验，目录
            if (_hostMapping == null)
            {
                // Without a mapping no local path can be rendered, so the row shows the error,
                // hides the bar and returns an error result synchronously.
                SetMessage("未能对文控服务器进行适配，请重新选择文控服务器", TType.Error);
                SetProcessValue(0, false);
                return AjaxResult.Error("未能对文控服务器进行适配，请重新选择文控服务器");
            }
            // The work runs on a thread-pool task and Success is returned at once, so the result
            // only says that a mapping exists. Failures inside the task are shown on the row and
            // logged, never returned.
            Task.Run(async () =>
            {
                try
                {
                    // A file id wins; the personal-file branch runs only when the id is blank, and
                    // when both id and type are blank the task does nothing.
                    if (!string.IsNullOrWhiteSpace(_id))
                    {
                        #region 通过文件ID打开
                        // A null response means the server does not know the file; the row shows
                        // an error and the task ends.
                        var fileInfoRes = _module.GetProjectFileInfo<WorkProjectFileServerInfo>(_id, SELBETROEnviroment.AccessToken);
                        if (fileInfoRes == null)
                        {
                            SetMessage("服务端文件不存在", TType.Error);
                            SetProcessValue(0, false);
                            return;
                        }
                        //判断文件是否需要下载
                        string url = SELBETROEnviroment.MainConfig.RFServerUri + "/OS/QueryDownload?knl=ProjectAdmin&ma=Admin.WorkProjectFile/FileCheckDownload";
                        string projcet = fileInfoRes.Result.GetProjectCode();
                        var workDirectory = SELBETROEnviroment.GetAppConfig("dcc").GetValue("DCWorkDir");
                        if (string.IsNullOrEmpty(workDirectory))
                        {
                            Path.Combine(AppContext.BaseDirectory, "Repository", "Work");
                        }
                        //获取项目信息
                        var projectRes = _module.GetProjectInfo<WorkProjectInfo>(fileInfoRes.Result.ProjectID, SELBETROEnviroment.AccessToken);
                        if (projectRes == null)
                        {
                            SetMessage($"找不到项目<{projectRes?.Data?.Name}>", TType.Error);
                            SetProcessValue(0, false);
                            return;
                        }

                        //转换本地路径及目录创建--更换了映射后，需要用新的映射，不能用服务器上保存的映射
                        string filePath = _module.RenderLocalPath(_hostMapping, fileInfoRes.Result.SavePath);
						// Stored before any download, so the folder button and OpenFile can still
						// find the path when the download later fails.
						_filePath = filePath;//保存打开路径
						var pathName = Path.GetDirectoryName(filePath);
                        // Creates the missing parent folder; a path with no directory part is left
                        // as it is.
                        if (!string.IsNullOrEmpty(pathName) && !Directory.Exists(pathName))
                        {
                            Directory.CreateDirectory(pathName);
                        }

                        //进行文件存储的判断
                        if (_module.CheckProjectFilePysicalFile(_id, SELBETROEnviroment.AccessToken).IsError)
                        {
                            // This check runs after the folder is created, so a missing server
                            // copy can leave a new empty folder but no file.
                            SetMessage("服务端存储文件不存在，或已被删除", TType.Error);
                            SetProcessValue(0, false);
                            return;
                        }
                        //创建下载任务
                        await DownloadFile(url, filePath, projectRes.Data, fileInfoRes.Result, _taskTokenSource.Token, new { id = _id, down = true });

                        #endregion
                    }
                    else if (!string.IsNullOrWhiteSpace(_type))
                    {
                        #region 通过类型ID打开
                        // Missing parameters are still sent in the request body as empty strings.
                        var name = _parameters.Get("name") ?? "";
                        var fileName = _parameters.Get("fileName") ?? "";
                        // Personal files use their own endpoint and skip the MD5 comparison, so
                        // this branch downloads every time the physical-file check passes.
                        string url = SELBETROEnviroment.MainConfig.RFServerUri + "/OS/QueryDownload?knl=ProjectAdmin&ma=Admin.UserFile/DownloadUserFiles";

                        var workDirectory = SELBETROEnviroment.GetAppConfig("dcc").GetValue("DCWorkDir");
                        if (string.IsNullOrEmpty(workDirectory))
                        {
                            Path.Combine(AppContext.BaseDirectory, "Repository", "Work");
                        }

                        //默认映射名字为myfiles
                        string filePath = _module.RenderLocalPath(_hostMapping, Path.Combine("myfiles", fileName));
                        // The local path is the mapped myfiles folder joined with fileName from the
                        // parameters, checked to stay inside the work folder.
                        _filePath = filePath;//保存打开路径
                        var pathName = Path.GetDirectoryName(filePath);
                        if (!string.IsNullOrEmpty(pathName) && !Directory.Exists(pathName))
                        {
                            Directory.CreateDirectory(pathName);
                        }

                        //进行文件存储的判断
                        if (_module.CheckMyFilePysicalFile(name, fileName, SELBETROEnviroment.AccessToken).IsError)
                        {
                            SetMessage("服务端存储文件不存在，或已被删除", TType.Error);
                            SetProcessValue(0, false);
                            return;
                        }
                        //下载
                        await DownloadMyFile(url, filePath, _taskTokenSource.Token, new { name = name, fileName = fileName, down = true });
                        #endregion
                    }
                }
                catch (Exception e)
                {
                    // Any exception in either branch, including folder creation and the
                    // synchronous server calls, ends up here as a preview failure, so the task
                    // itself never faults.
                    SetMessage("预览文件失败：" + e.Message, TType.Error);
                    SetProcessValue(0, false);
                    LogHelper.Error(e, "预览文件失败");
                }
            });
            return AjaxResult.Success();
        }
        /// <summary>
        /// 负责填充文件名，或者匹配文控中心的文件
        /// </summary>
        public void InitFileInfo()
		{
			// Sets the title only and downloads nothing. A personal file shows its name parameter;
			// a project file asks the server and shows its version and title through SetTitle.
			try
			{
				if (!string.IsNullOrWhiteSpace(_type))
				{
					var name = _parameters.Get("name") ?? "";
					lblTitle.Text = name;
				}
				else
				{
					// A blank id or a missing access token also yields null here and is reported
					// as a missing server file.
					var workProjectFile = GetProjectFileServerInfo();
					if (workProjectFile == null)
					{
						SetMessage("服务端文件不存在", TType.Error);
						SetProcessValue(0, false);
						return;
					}
					SetTitle(workProjectFile);
				}
			}
			catch (Exception e)
			{
				// Any failure, including from the server call, is shown on the row rather than
				// thrown to the caller.
				SetMessage("预览文件失败:" + e.Message, TType.Error);
				SetProcessValue(0, false);
			}
		}

        /// <summary>
        /// 打开文件
        /// </summary>
        public void OpenFile()
        {
            // Refuses while a download is still writing the local file.
            if (this.OpenFileStatus == OpenFileStatus.Downloading)
            {
                AntdUI.Message.error(this.ParentForm, "文件还未下载完成，请稍后再试！", Font);
                return;
            }
            // Asks the server on every call, so the title and the comparison follow the latest
            // server version.
            var workProjectFile = GetProjectFileServerInfo();
            // The comparison returns true whenever the local file is missing, so even null server
            // info leads to DownloadAndOpen here.
            if (CompareFileNeedDownload(_filePath, workProjectFile))
            {
                SetTitle(workProjectFile);
                //需要下载文件
                DownloadAndOpen();
            }
            else
            {
                // Reached when the local copy matches the server or the server info is null; the
                // before callback marks the file read-only before the associated program starts.
                SetProcessValue(0, false);
                OpenFile(_filePath, () =>
                {
                    //设置只读属性
                    File.SetAttributes(_filePath, FileAttributes.ReadOnly);
                });
            }
        }
        /// <summary>
        /// 提示消息
        /// </summary>
        /// <param name="message"></param>
        /// <param name="type"></param>
        private void SetMessage(string message, TType type = TType.None)
        {
            ActionHelper.Invoke(() =>
            {
                // Messages are dropped until the progress bar has a window handle, because Invoke
                // needs one, so calls made before the row is shown are not logged either.
                if (!_processBar.IsHandleCreated)
                {
                    return;
                }
                // Background callers re-enter this method on the UI thread through the progress
                // bar, so the code below always runs on the UI thread.
                if (_processBar.InvokeRequired)
                {
                    _processBar.Invoke(new Action<string, TType>(SetMessage), message, type);
                    return;
                }
                LogHelper.Info(message);
                if (lblTitle.IsDisposed)
                    return;
                // The message goes into the title tooltip and the type sets the title icon; the
                // title text stays as it was.
                tooltipComponent1.SetTip(lblTitle, message);
                lblTitle.Icon = type;
                // Error and success messages also hide and reset the progress bar.
                if (type == TType.Error || type == TType.Success)
                {
                    SetProcessValue(0, false);
                }
                // Pumps pending window messages so the new tooltip and icon paint before the
                // caller continues.
                Application.DoEvents();
            }, string.Empty);
        }

		/// <summary>
		/// 设置进度条
		/// </summary>
		/// <param name="value"></param>
		private void SetProcessValue(int value, bool visible)
        {
            // Follows the same handle and thread rules as SetMessage.
            if (!_processBar.IsHandleCreated)
            {
                return;
            }
            if (_processBar.InvokeRequired)
            {
                _processBar.Invoke(new Action<int, bool>(SetProcessValue), value, visible);
                return;
            }
            // Any positive value forces the bar visible, so only a value of 0 can hide it; for
            // example, 37 with visible false still shows the bar.
            if (value > 0)
                visible = true;
            _processBar.Value = value;
            _processBar.Visible = visible;
            _processBar.Invalidate();
            Application.DoEvents();
        }
        /// <summary>
        /// 设置标题
        /// </summary>
        private void SetTitle(WorkProjectFileServerInfo downloadInfo)
        {
            if (downloadInfo != null)
            {
                // The minor version is padded to two digits: BigVersion 3, Version 7 and Title
                // Plan give <3.07>  Plan. Null info leaves the title unchanged.
                lblTitle.Text = $"<{downloadInfo.BigVersion}.{downloadInfo.Version:D2}>  {downloadInfo.Title}";
            }
        }
        /// <summary>
        /// 比较文件是否需要下载
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="projectFile"></param>
        /// <returns></returns>
        private bool CompareFileNeedDownload(string filePath, WorkProjectFileServerInfo projectFile)
        {
            //本地文件不存在，或者名称不同需要重新下载
            if (!File.Exists(filePath))
            {
                return true;
            }
            //服务器文件不存在，不需要下载
            if (projectFile == null)
            {
                // An existing local copy is kept when server info is unavailable, so a failed
                // lookup never forces a download.
                return false;
            }
            // The expected name is rendered from the server SavePath through the current mapping,
            // and only the file name part is compared, ignoring case. A server name of
            // plan_v2.docx against a local plan_v1.docx therefore triggers a download.
            var fileName = Path.GetFileName(_module.RenderLocalPath(_hostMapping, projectFile.SavePath));
            if (!fileName.Equals(Path.GetFileName(filePath), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            // Reached only when the names match; the whole local file is hashed and compared with
            // CheckMD5, ignoring case, so hex letter case does not count as a difference.
            var md5 = FileUtility.GenerateFileMD5(filePath);
            //对比哈希值是否相同
            return !md5.Equals(projectFile.CheckMD5, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 下载文件，并打开
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="projectFile"></param>
        /// <returns></returns>
        private async Task DownloadFile(string url, string filePath, WorkProjectInfo project, WorkProjectFileServerInfo projectFile, CancellationToken cancellationToken, object requestJson)
        {
            //对比文件是否需要下载
            if (CompareFileNeedDownload(filePath, projectFile))
            {
                //设置可写属性
                SetFileAttributes(filePath, true);
                // Set before the await so that the public OpenFile refuses to open the file during
                // the transfer.
                _openFileStatus = OpenFileStatus.Downloading;
                SetMessage("正在下载文件...");
                // The result is read as dynamic, so IsError is resolved at run time on the
                // returned object.
                var res = await DownloadFileAsync(SELBETROEnviroment.AccessToken, url, filePath, cancellationToken, requestJson) as dynamic;
                Application.DoEvents();
                SetMessage("下载结束，正在处理下载结果...");
                // A cancelled run stops here without raising OnFileDownloaded or changing the
                // status.
                if (cancellationToken.IsCancellationRequested)
                {
                    SetMessage("下载已取消", TType.Error);
                    return;
                }
                else
                    OnFileDownloaded?.Invoke(_id, filePath);
                // An error result sets DownloadFailed and ends the task, leaving _downloadFile as
                // it was.
                if (res.IsError)
                {
                    _openFileStatus = OpenFileStatus.DownloadFailed;
                    LogHelper.Error(string.Format("下载文件失败:{0}", res));
                    SetMessage(string.Format("下载文件失败:{0}", res), TType.Error);
                    return;
                }
            }
            // Reached after a fresh download and also when the local copy already matched, so the
            // matching case is recorded and opened too.
            SetMessage("下载完成，开始打开文件...", TType.Success);
            _openFileStatus = OpenFileStatus.Downloaded;
            //记录打开记录及本地文件信息
            projectFile.LocalFileName = filePath;
            // The three-item shape lets OpenFile_Click repeat the recent-file save later.
            _downloadFile = new Tuple<string, WorkProjectInfo, WorkProjectFileServerInfo>(filePath, project, projectFile);
            // With auto-open off, no recent entry is written here; it is written only when the
            // user opens the file from the button.
            if (!_autoOpen)
            {
                SetMessage("自动打开已关闭，请手动打开文件...");
                SetProcessValue(0, false);
                return;
            }
            // Before the program starts, the file gets its metadata and recent entry, and then its
            // attributes follow _readOnly: writable when _readOnly is false, read-only otherwise.
            OpenFile(filePath, () =>
            {
                SaveRecentlyFile(filePath, project, projectFile);
                //设置只读属性
                SetFileAttributes(filePath, !_readOnly);
            });
        }
        /// <summary>
        /// 下载进度
        /// </summary>
        /// <param name="value"></param>
        /// <param name="total"></param>
        private void OnDownloadProgress(long value, long total)
        {
            // Rounds the ratio to four decimals before scaling, so 1234 of 5000 gives 0.2468, then
            // 24.68, truncated to 24.
            var v = (int)(Math.Round(value / (total * 1.0), 4) * 100);
            SetProcessValue(v, true);
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private async Task<AjaxResult> DownloadFileAsync(AccessToken acs, string url, string filePath, CancellationToken cancellationToken, object requestJson)
        {
            // Shows an empty, visible bar before the transfer starts.
            SetProcessValue(0, true);
            //记录打开的路径
            _filePath = filePath;
            LogHelper.Info("开始下载文件:" + filePath);
            SetMessage($"正在下载文件{filePath}...");
            // The callback uses the same rounding as OnDownloadProgress, so 1234 of 5000 bytes
            // shows 24; SetProcessValue marshals each update to the UI thread.
            var res = await _module.DownloadFile(acs, url, filePath, requestJson, (value, total) =>
            {
                //转换进度
                var v = (int)(Math.Round(value / (total * 1.0), 4) * 100);
                SetProcessValue(v, true);
            });
            // The bar is hidden for both success and error results; the caller inspects the
            // result.
            SetProcessValue(0, false);
            return res;
        }
        /// <summary>
        /// 下载个人空间文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="requestJson"></param>
        /// <returns></returns>
        private async Task DownloadMyFile(string url, string filePath, CancellationToken cancellationToken, object requestJson)
        {
            //10.2更新【Bug:协同办公包内的文稿没有加上只读属性导致无法随包共享。】，【内容：下载文件时，如果本地文件标记为只读，导致下载文件无法保存，报无权限】
            //设置可写属性
            SetFileAttributes(filePath, true);
            // No comparison here, so the personal file is always downloaded again.
            _openFileStatus = OpenFileStatus.Downloading;
            SetMessage("正在下载文件...");
            var res = await DownloadFileAsync(SELBETROEnviroment.AccessToken, url, filePath, cancellationToken, requestJson) as dynamic;
            Application.DoEvents();
            SetMessage("下载结束，正在处理下载结果...");
            // As in DownloadFile, cancellation is noticed only after the transfer returns.
            if (cancellationToken.IsCancellationRequested)
            {
                SetMessage("下载已取消", TType.Error);
                return;
            }
            else
                OnFileDownloaded?.Invoke(_id, filePath);
            if (res.IsError)
            {
                _openFileStatus = OpenFileStatus.DownloadFailed;
                LogHelper.Error(string.Format("下载文件失败:{0}", res));
                SetMessage(string.Format("下载文件失败:{0}", res), TType.Error);
                return;
            }
            _openFileStatus = OpenFileStatus.Downloaded;
            // The one-item shape marks a personal file, so the buttons open it without saving a
            // recent entry.
            _downloadFile = new Tuple<string>(filePath);
            // The bar is not reset here, because DownloadFileAsync has already hidden it.
            if (!_autoOpen)
            {
                SetMessage("自动打开已关闭，请手动打开文件...");
                return;
            }
            // Opens without a before callback, so the file keeps whatever attributes it had after
            // the download.
            OpenFile(filePath);
        }
        /// <summary>
        /// 获取文件
        /// </summary>
        /// <returns></returns>
        private WorkProjectFileServerInfo GetProjectFileServerInfo()
        {
            // Returns null without a server call when the id is blank or no access token is set,
            // and also when the response is null.
            if (string.IsNullOrWhiteSpace(_id) || SELBETROEnviroment.AccessToken == null)
            {
                return null;
            }
            var fileInfoRes = _module.GetProjectFileInfo<WorkProjectFileServerInfo>(_id, SELBETROEnviroment.AccessToken);
            return fileInfoRes?.Result;
        }
        /// <summary>
        /// 打开文件 before:打开前事件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private void OpenFile(string filePath, Action before = null)
        {
            // A missing file only sets OpenFailed; nothing is shown on the row.
            if (File.Exists(filePath))
            {
                _openFileStatus = OpenFileStatus.Openning;
                try
                {
                    _openFileStatus = OpenFileStatus.Opened;
                    // The before callback runs first, so attribute and recent-file changes happen
                    // before the associated program gets the file; an exception from it also goes
                    // to the catch below.
                    before?.Invoke();
                    //打开文件
                   FileAssociationManager.Instance.Open(filePath, fileName => { }, _started);
                }
                catch (Exception e)
                {
                    // Any failure during opening falls back to showing the file in Explorer once
                    // the user confirms the dialog.
                    LogHelper.Error(e, "预览文件失败");
                    //关联打开失败
                    OpenFileUseDefault(filePath, true);
                }
                finally
                {
                    _openFileStatus = OpenFileStatus.Opened;
                }
            }
            else
            {
                _openFileStatus = OpenFileStatus.OpenFailed;
            }
        }
        /// <summary>
        /// 打开目录
        /// </summary>
        /// <param name="filePath"></param>
        private void OpenFileUseDefault(string filePath, bool useDialog = false)
        {
            // With useDialog set, only OK continues; Cancel or closing the box ends here.
            // DefaultDesktopOnly shows the box on the active desktop instead of as a child of this
            // form.
            if (useDialog && (MessageBox.Show("中途有可能会引发杀毒软件提醒，\r\n系统尝试打开文件所在目录，\r\n请对该操作进行信任！", "温馨提醒", MessageBoxButtons.OKCancel,
                MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1,
                MessageBoxOptions.DefaultDesktopOnly) != DialogResult.OK))
                return;
            // Disposing the Process object at the end of the block releases only its handle;
            // Explorer keeps running.
            using (var process = new Process())
            {
                process.StartInfo.FileName = "explorer.exe";
                // Explorer's /select switch opens the parent folder with the item highlighted, and
                // the quotes keep paths with spaces intact. The folder button passes a folder, so
                // that folder is highlighted inside its own parent.
                process.StartInfo.Arguments = "/select, \"" + filePath + "\"";

                process.Start();
                WindowsHelper.SetForegroundWindow(process.MainWindowHandle);
            }
        }
        /// <summary>
        /// 保存最近文件（和文件关）
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="project"></param>
        /// <param name="projectFile"></param>
        private void SaveRecentlyFile(string filePath, WorkProjectInfo project, WorkProjectFileServerInfo projectFile)
        {
            //设置文件元信息
            WorkFileMetadataManager.SetCustomProperty(new FileInfo(filePath), projectFile);
            //添加记录
            RecentlyFileManager.Instance.TryAddOrUpdate(projectFile);
        }
        /// <summary>
        /// 设置文件权限
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="writeable">true为可写入</param>
        private void SetFileAttributes(string filePath, bool writeable)
        {
            // Does nothing for a missing file, so the first download of a new file skips it.
            if (!File.Exists(filePath))
                return;
            var fileInfo = new FileInfo(filePath);
            if (writeable)
            {
                // Writable: clears all attributes to Normal, then adds an Allow Write rule for the
                // current user name to the file's access control list.
                File.SetAttributes(filePath, FileAttributes.Normal);
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return; // 文件访问控制(ACL)仅 Windows 支持
                var fileSecurity = fileInfo.GetAccessControl();
                fileSecurity.AddAccessRule(new FileSystemAccessRule(Environment.UserName, FileSystemRights.Write,
                    AccessControlType.Allow));
                fileInfo.SetAccessControl(fileSecurity);
            }
            else
            {
                // Read-only: replaces all attributes with ReadOnly and adds an Allow Read rule;
                // AddAccessRule only adds, so rules from an earlier writable call stay in the
                // list.
                File.SetAttributes(filePath, FileAttributes.ReadOnly);
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return; // 文件访问控制(ACL)仅 Windows 支持
                var fileSecurity = fileInfo.GetAccessControl();
                fileSecurity.AddAccessRule(new FileSystemAccessRule(Environment.UserName, FileSystemRights.Read,
                    AccessControlType.Allow));
                fileInfo.SetAccessControl(fileSecurity);
            }
        }
        /// <summary>
        /// 取消正在进行的下载
        /// </summary>
        public void CancelDownload() => _taskTokenSource.Cancel();
        #endregion 方法
        #region 事件
        private void Cancel_Click(object sender, EventArgs e)
        {
            // Cancels the running download, then removes the row from its parent container; a row
            // with no parent is left where it is.
            CancelDownload();
            Parent?.Controls.Remove(this);
        }

        private void OpenFold_Click(object sender, EventArgs e)
        {
            // Prefers the path stored by a finished download, of either tuple shape, then falls
            // back to _filePath, which is set as soon as DownloadAndOpen renders the path.
            string _downloadFileName = null;
            if (_downloadFile is Tuple<string> doneOne)
            {
                //文件名
                _downloadFileName = doneOne.Item1;
            }
            else if (_downloadFile is Tuple<string, WorkProjectInfo, WorkProjectFileServerInfo> doneTwo)
            {
                _downloadFileName = doneTwo.Item1;
            }
            //如果下载的文件为空，则使用关联的打开
            if (string.IsNullOrEmpty(_downloadFileName))
            {
                _downloadFileName = _filePath;
            }
            if (string.IsNullOrEmpty(_downloadFileName))
            {
                AntdUI.Message.error(this.ParentForm, "文件路径未知，无法打开目录", this.Font);
                return;
            }
            // For an existing file its folder goes to Explorer without the dialog. When the file
            // is gone but its folder remains, the folder still opens; otherwise the user is told
            // the file was moved or deleted.
            if (File.Exists(_downloadFileName))
            {
                var folderPath = Path.GetDirectoryName(_downloadFileName);
                if (!string.IsNullOrEmpty(folderPath))
                    OpenFileUseDefault(folderPath);
            }
            else
            {
                //目录在某些情况下可能已经不存在了
                var folderPath = Path.GetDirectoryName(_downloadFileName);
                if (!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
                {
                    OpenFileUseDefault(folderPath);
                }
                else
                {
                    AntdUI.Message.error(this.ParentForm, "文件已被移动或删除", this.Font);
                }
            }
        }

        private void OpenFile_Click(object sender, EventArgs e)
        {
            // Does nothing until a download has finished and set _downloadFile; with auto-open
            // off, this is how the user opens the file.
            if (_downloadFile is Tuple<string> doneOne)
            {
                //文件名
                var fileName = doneOne.Item1;
                OpenFile(fileName, () =>
                {
                    // A personal file is set read-only here, unlike the automatic open in
                    // DownloadMyFile, which changes no attributes.
                    File.SetAttributes(fileName, FileAttributes.ReadOnly);
                });
            }
            else if (_downloadFile is Tuple<string, WorkProjectInfo, WorkProjectFileServerInfo> doneTwo)
            {
                //文件名
                var fileName = doneTwo.Item1;

                //项目信息
                var project = doneTwo.Item2;

                //文件信息
                var projectFile = doneTwo.Item3;

                // A project file repeats the metadata and recent-file save and is then set
                // read-only every time, whatever _readOnly says.
                OpenFile(fileName, () =>
                {
                    SaveRecentlyFile(fileName, project, projectFile);
                    File.SetAttributes(fileName, FileAttributes.ReadOnly);
                });
            }
        }
        #endregion 事件

        #region 组件设计器生成的代码
        /// <summary>
        /// Stays null because InitializeComponent adds nothing to it, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Also serves as the handle and thread check for SetMessage and SetProcessValue.
        /// </summary>
        private AntdUI.Progress _processBar;
        private AntdUI.Button btnCancel;
        private AntdUI.Button btnOpenFold;
        private AntdUI.Checkbox chkSelect;
        private AntdUI.Button btnOpenFile;
        private AntdUI.TooltipComponent tooltipComponent1;
        private AntdUI.Panel panel1;
        private AntdUI.StackPanel pnlButtons;
        /// <summary>
        /// Its Text shows the file name or the version title, while its icon and tooltip show the
        /// latest status message.
        /// </summary>
        private AntdUI.Alert lblTitle;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: panel1 fills the row above the 23-pixel progress bar docked at the
        /// bottom. Inside it the checkbox docks left, the button stack docks right at 110 pixels in
        /// right-to-left order, and the title fills the rest. Controls are added in an order that
        /// WinForms docking depends on.
        /// </summary>
        private void InitializeComponent()
        {
            _processBar = new AntdUI.Progress();
            btnCancel = new AntdUI.Button();
            btnOpenFile = new AntdUI.Button();
            btnOpenFold = new AntdUI.Button();
            chkSelect = new AntdUI.Checkbox();
            tooltipComponent1 = new AntdUI.TooltipComponent();
            panel1 = new AntdUI.Panel();
            lblTitle = new AntdUI.Alert();
            pnlButtons = new AntdUI.StackPanel();
            panel1.SuspendLayout();
            pnlButtons.SuspendLayout();
            SuspendLayout();
            // 
            // _processBar
            // 
            _processBar.Badge = "";
            _processBar.Dock = DockStyle.Bottom;
            _processBar.Location = new Point(0, 47);
            _processBar.Name = "_processBar";
            _processBar.RightToLeft = RightToLeft.No;
            _processBar.Size = new Size(419, 23);
            _processBar.TabIndex = 2;
            _processBar.Text = "9";
            // 
            // btnCancel
            // 
            btnCancel.AutoSizeMode = TAutoSize.Width;
            btnCancel.DisplayStyle = TButtonDisplayStyle.Image;
            btnCancel.Ghost = true;
            btnCancel.IconPosition = TAlignMini.Top;
            btnCancel.IconRatio = 1F;
            btnCancel.IconSvg = "MinusCircleOutlined";
            btnCancel.Location = new Point(77, 3);
            btnCancel.Name = "btnCancel";
            btnCancel.Shape = TShape.Circle;
            btnCancel.Size = new Size(36, 41);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "取消";
            btnCancel.TextAlign = ContentAlignment.BottomCenter;
            tooltipComponent1.SetTip(btnCancel, "关闭当前的下载，并移除该下载项");
            btnCancel.Click += Cancel_Click;
            // 
            // btnOpenFile
            // 
            btnOpenFile.AutoSizeMode = TAutoSize.Width;
            btnOpenFile.DisplayStyle = TButtonDisplayStyle.Image;
            btnOpenFile.Ghost = true;
            btnOpenFile.IconPosition = TAlignMini.Top;
            btnOpenFile.IconRatio = 1F;
            btnOpenFile.IconSvg = "FileTextOutlined";
            btnOpenFile.Location = new Point(5, 3);
            btnOpenFile.Name = "btnOpenFile";
            btnOpenFile.Shape = TShape.Circle;
            btnOpenFile.Size = new Size(36, 41);
            btnOpenFile.TabIndex = 3;
            btnOpenFile.Text = "打开文件";
            btnOpenFile.TextAlign = ContentAlignment.BottomCenter;
            tooltipComponent1.SetTip(btnOpenFile, "打开下载的文件");
            btnOpenFile.Click += OpenFile_Click;
            // 
            // btnOpenFold
            // 
            btnOpenFold.AutoSizeMode = TAutoSize.Width;
            btnOpenFold.DisplayStyle = TButtonDisplayStyle.Image;
            btnOpenFold.Ghost = true;
            btnOpenFold.IconPosition = TAlignMini.Top;
            btnOpenFold.IconRatio = 1F;
            btnOpenFold.IconSvg = "FolderOpenOutlined";
            btnOpenFold.Location = new Point(41, 3);
            btnOpenFold.Name = "btnOpenFold";
            btnOpenFold.Size = new Size(36, 41);
            btnOpenFold.TabIndex = 0;
            btnOpenFold.Text = "打开目录";
            btnOpenFold.TextAlign = ContentAlignment.BottomCenter;
            tooltipComponent1.SetTip(btnOpenFold, "打开文件所在的目录");
            btnOpenFold.Click += OpenFold_Click;
            // 
            // chkSelect
            // 
            chkSelect.AutoSizeMode = TAutoSize.Auto;
            chkSelect.Dock = DockStyle.Left;
            chkSelect.Location = new Point(0, 0);
            chkSelect.Name = "chkSelect";
            chkSelect.Size = new Size(32, 32);
            chkSelect.TabIndex = 2;
            chkSelect.Text = "";
            // 
            // panel1
            // 
            panel1.BackColor = Color.Transparent;
            panel1.Controls.Add(lblTitle);
            panel1.Controls.Add(chkSelect);
            panel1.Controls.Add(pnlButtons);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(419, 47);
            panel1.TabIndex = 9;
            panel1.Text = "panel1";
            // 
            // lblTitle
            // 
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Location = new Point(32, 0);
            lblTitle.Loop = true;
            lblTitle.LoopInfinite = false;
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(277, 47);
            lblTitle.TabIndex = 3;
            lblTitle.Text = "文件名称";
            tooltipComponent1.SetTip(lblTitle, "文件名称");
            // 
            // pnlButtons
            // 
            pnlButtons.Controls.Add(btnOpenFile);
            pnlButtons.Controls.Add(btnOpenFold);
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Dock = DockStyle.Right;
            pnlButtons.ItemSize = "30";
            pnlButtons.Location = new Point(309, 0);
            pnlButtons.Name = "pnlButtons";
            pnlButtons.RightToLeft = RightToLeft.Yes;
            pnlButtons.Size = new Size(110, 47);
            pnlButtons.TabIndex = 0;
            pnlButtons.Text = "stackPanel2";
            // 
            // OpenFileCTL
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel1);
            Controls.Add(_processBar);
            Name = "OpenFileCTL";
            Size = new Size(419, 70);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            pnlButtons.ResumeLayout(false);
            pnlButtons.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}

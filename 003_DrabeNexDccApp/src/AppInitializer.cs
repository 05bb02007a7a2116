/*
 * Drives the desktop client's startup and shutdown. RunAsync stops any leftover local service
 * process and can start a new one. It then prepares directories and a process-id file, makes sure
 * a server address and its OS info are known, and starts the file-mapping monitor, a named-pipe
 * listener, caches and a loopback HTTP server. The pipe listener and the HTTP handler both
 * dispatch requests by name through the shared _modules table, which InitModules fills and which
 * must be populated for a name to be recognised. The pipe task and the HTTP server share one
 * CancellationTokenSource, which Close cancels while tearing the other components down.
 */
using DrabeNex.DccApp.Components.Cache;
using DrabeNex.DccApp.Components.FileAssociation;
using DrabeNex.DccApp.Components.HttpRunner;
using DrabeNex.DccApp.Components.RecentlyFile;
using DrabeNex.DccApp.Components.ServerManage;
using DrabeNex.DccApp.Components.Speecher;
using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
using DrabeNex.DccApp.Components.WorkTasks;
using DrabeNex.DccApp.Components.WorkTasks.Impls;
using DrabeNex.DccApp.Modules;
using DrabeNex.DccCore.Config;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService;
using DrabeNex.DccShare;
using System.Diagnostics;
using System.IO.Pipes;
using System.Net;
using System.Text;
using System.Reflection;

namespace DrabeNex.DccApp
{
    /// <summary>
    /// 应用程序初始化管理
    /// </summary>
    public static class AppInitializer
    {

        /// <summary>
        /// This source is shared by the pipe loop, the Task.Run call and the HTTP server. Once
        /// Close cancels it, the pipe loop ends at its next check.
        /// </summary>
        public static CancellationTokenSource _cts = new();
        /// <summary>
        /// Maps a module name to its handler. Lookup is case-insensitive, so "OpenTool" in a query
        /// string finds "opentool". InitModules fills it; the HTTP handler and the pipe task read
        /// it.
        /// </summary>
        private static readonly Dictionary<string, IModule> _modules = new(StringComparer.OrdinalIgnoreCase);
        private static WorkTaskProvider _workTaskProvider = null!;
        /// <summary>
        /// 服务名
        /// </summary>
        public const string ServerName = "DrabeNex.DccService.exe";
        /// <summary>
        /// A single pipe instance is reused for every client. ListenPipeServer creates it once, and
        /// the loop disconnects it after each request instead of creating a new one.
        /// </summary>
        static NamedPipeServerStream server = null!;
        public static IMainForm MainForm { get; set; } = null!;

        /// <summary>
        /// Shutdown runs in this order: stop the server search and the mapping monitor, cancel
        /// _cts, close the pipe, dispose the task provider and the image cache, and finally close
        /// the local service process. The empty catch swallows every exception, so if one step
        /// throws, the remaining steps are skipped without notice.
        /// </summary>
        public static void Close()
        {
            try
            {
                ServerSearcher.Instance.Stop();

                WorkFileMappingMonitorManager.Instance?.Stop();

                _cts.Cancel();

                // Close is called only on a connected pipe. Dispose runs either way, and ?. covers
                // the case where ListenPipeServer never ran.
                if (server is not null && server.IsConnected)
                {
                    server.Close();
                }
                server?.Dispose();

                _workTaskProvider?.Dispose();

                ImageCache.Instance.Dispose();

                ProcessHelper.CloseProcess(ServerName, true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 创建映射（如果映射存在,则不处理）
        /// </summary>
        public static void CreateMapping()
        {
            // This reads SELBETROEnviroment.CurrentOS.Host, so CurrentOS must already be set. A
            // mapping already registered for that host is left unchanged.
            var curMapping = WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.CurrentOS.Host);
            if (curMapping is not null)
            {
                return;
            }
            curMapping = new WorkDirectoryMapping()
            {
                Directory = "",
                Time = DateTime.Now,
                MimedexOS = SELBETROEnviroment.CurrentOS,
            };
            curMapping.GetPhysicalPath(false);
            WorkFileMappingMonitorManager.Instance.AddMapping(curMapping, false);
        }

        /// <summary>
        /// 启动监听服务
        /// </summary>
        /// <returns></returns>
        public static HttpServer StartModuleServer()
        {
            return new(
                $"http://127.0.0.1:{SELBETROEnviroment.MainConfig.LocalModuleServicePort}/",
                new Func<HttpListenerContext, AjaxResult>(context =>
                {
                    // The module name comes from the module query parameter; for example,
                    // ?module=preview selects the "preview" entry.
                    var module = context.Request.QueryString["module"];

                    var token = context.Request.Headers["token"];
                    var uid = context.Request.Headers["uid"];
                    // Both the token and uid headers are required. Without either, the request is
                    // refused before any module runs.
                    if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(uid))
                    {
                        return AjaxResult.Error("请先在浏览器内登录");
                    }
                    var accessToken = new AccessToken(uid, token);
                    // The token is stored globally before the module is checked. Even a request
                    // with a missing or unknown module therefore replaces
                    // SELBETROEnviroment.AccessToken, which the pipe listener later passes to
                    // modules.
                    SELBETROEnviroment.AccessToken = accessToken;

                    try
                    {
                        if (string.IsNullOrEmpty(module))
                        {
                            return AjaxResult.Error("缺少模块");
                        }
                        if (_modules.TryGetValue(module, out var mdl))
                        {
                            // The click callback handed to Execute does nothing for HTTP requests.
                            return mdl.Execute(accessToken, context, static (app, sender, clickEvent) => { });
                        }
                        LogHelper.Error("不可识别的指令:" + module);
                        return AjaxResult.Error("不可识别的指令:" + module);
                    }
                    catch (Exception ex)
                    {
                        // An exception from a module becomes an error result carrying its message,
                        // rather than failing the HTTP request.
                        LogHelper.Error(ex, "执行指令失败");
                        return AjaxResult.Error("发生错误:" + ex.Message);
                    }
                }),
                _cts.Token);
        }

        /// <summary>
        /// 初始化运行环境
        /// </summary>
        public static void InitEnviroment(string procFilename)
        {
            // The proc file acts as a first-run marker. RunAsync writes the current process id
            // into it right after this call, so only a launch that finds the file absent resets
            // the recent-file list and the work-directory mappings.
            if (File.Exists(procFilename))
            {
                return;
            }
            RecentlyFileManager.Instance.Reset();
            WorkFileMappingMonitorManager.Instance.Reset();
        }

        /// <summary>
        /// 注册模块
        /// </summary>
        public static void InitModules(Form mainFrm)
        {
            // Each module gets its own UIRequestHandler around the main form. Dictionary.Add
            // throws on a name that is already present, compared case-insensitively, so this
            // method may run only once per process.
            _modules.Add("opentool", new OpenToolModule(new UIRequestHandler(mainFrm)));
            _modules.Add("localDel", new LocalFileDelModule(new UIRequestHandler(mainFrm)));
            _modules.Add("listlocalfiles", new ListLocalFilesModule(new UIRequestHandler(mainFrm)));
            _modules.Add("openapp", new OpenAppModule(new UIRequestHandler(mainFrm)));
            _modules.Add("closeapp", new CloseAppModule(new UIRequestHandler(mainFrm)));
            _modules.Add("rag", new RagModule(new UIRequestHandler(mainFrm)));
            // 授权模块
            _modules.Add("auth", new AuthModule(new UIRequestHandler(mainFrm)));
            // 审核结果回写
            _modules.Add("eauditresult", new EAuditResultModule(new UIRequestHandler(mainFrm)));
            _modules.Add("select", new SelectModule(new UIRequestHandler(mainFrm)));
            _modules.Add("preview", new PreviewModule(new UIRequestHandler(mainFrm)));
            // "modify" opens the file writable (ModifyModule), "preview" read-only.
            _modules.Add("modify", new ModifyModule(new UIRequestHandler(mainFrm), null, (mainFrm as IMainForm)?.DownloadTaskFrm));
            _modules.Add("export", new ExportModule(new UIRequestHandler(mainFrm)));
            _modules.Add("exportversionfile", new ExportVersionFileModule(new UIRequestHandler(mainFrm)));
            _modules.Add("exportEncrypt", new ExportEncryptModule(new UIRequestHandler(mainFrm)));
            _modules.Add("batchexport", new BatchExportModule(new UIRequestHandler(mainFrm)));
            _modules.Add("installtool", new InstallToolModule(new UIRequestHandler(mainFrm)));
            _modules.Add("uninstalltool", new UnistallToolModule(new UIRequestHandler(mainFrm)));
            _modules.Add("activewindow", new ActiveWindowModule(new UIRequestHandler(mainFrm)));
            _modules.Add("listtool", new ListToolModule(new UIRequestHandler(mainFrm)));
            // 电子签章
            _modules.Add("esign", new ESignModule(new UIRequestHandler(mainFrm)));
            // 文件审阅
            _modules.Add("eaudit", new EAuditModule(new UIRequestHandler(mainFrm)));
            _modules.Add("logout", new LogoutModule(new UIRequestHandler(mainFrm)));
            _modules.Add("updateCurrentUser", new UpdateCurrentUserModule(new UIRequestHandler(mainFrm)));
        }

        public static void ListenPipeServer()
        {
            // The pipe allows at most one server instance and uses asynchronous I/O. Only one
            // client is served at a time, and waiting for a connection does not block a thread.
            server = new NamedPipeServerStream(
                "rufang",
                PipeDirection.InOut,
                1,
                PipeTransmissionMode.Byte,
                PipeOptions.Asynchronous);

            // Requests are handled one after another on a background task. The loop checks _cts
            // only between requests, and the token passed to Task.Run only keeps the task from
            // starting if it is already cancelled.
            Task.Run(async () =>
            {
                while (!_cts.IsCancellationRequested)
                {
                    try
                    {
                        // 等待客户端连接
                        await server.WaitForConnectionAsync();

                        // 接收数据：第一行为模块，其余各行为参数，读到空行或客户端关闭写端为止
                        var textReader = new StreamReader(server);
                        var dataLines = new List<string>();
                        string? line;
                        // ReadLine returns null at end of stream and "" for a blank line, and
                        // either ends the request. For example, the text "preview\nfile1\n\n"
                        // yields module "preview" and one argument "file1". The reader is not
                        // disposed, because that would close the pipe as well.
                        while (!string.IsNullOrEmpty(line = textReader.ReadLine()))
                        {
                            dataLines.Add(line!);
                        }
                        // A client that sends nothing is skipped. continue still runs the finally
                        // block, so the pipe is disconnected and the next wait can start.
                        if (dataLines is null || dataLines.Count == 0)
                        {
                            continue;
                        }
                        var module = dataLines[0];
                        if (string.IsNullOrEmpty(module) || !_modules.TryGetValue(module, out var mdl))
                        {
                            // An unknown name shows a message box from this background task and
                            // sends no reply before the pipe disconnects.
                            MessageBox.Show($"不可识别的模块【{module}】请求", "温馨提醒");
                            continue;
                        }

                        // Every line after the first is passed as an argument. AccessToken holds
                        // whatever the last HTTP request stored and may still be null if none has
                        // arrived. The context is null because there is no HTTP request here.
                        var result = mdl.Execute(SELBETROEnviroment.AccessToken!, null!, static (app, sender, clickEvent) => { }, dataLines.Skip(1).ToArray());

                        // 不释放写入器：释放会关闭管道，下一次连接就无法等待
                        var serverWriter = new StreamWriter(server, Encoding.UTF8);
                        // The reply is the result.ToJson() text, written as UTF-8 and flushed so
                        // it reaches the client before the finally block disconnects.
                        serverWriter.Write(result.ToJson());
                        serverWriter.Flush();
                    }
                    catch (Exception ex)
                    {
                        // Errors are only logged. The client gets no reply, and the loop goes on
                        // to the next connection.
                        LogHelper.Error(ex, "处理请求失败");
                    }
                    finally
                    {
                        // Disconnect is required before WaitForConnectionAsync can be called again
                        // on the same instance.
                        if (server.IsConnected)
                        {
                            server.Disconnect();
                        }
                    }
                }
            }, _cts.Token);
        }

        public static void LoadDll()
        {
            // net48 has no AssemblyLoadContext: the app domain's resolve event does the same.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var name = new AssemblyName(args.Name);
                var curPath = AppContext.BaseDirectory;
                var parentPath = PathHelper.GetParentPath(curPath);
                // An empty parent path is treated as an install at a drive root and aborts the
                // load with an exception.
                if (string.IsNullOrEmpty(parentPath))
                {
                    LogHelper.Error("请不要把安装在根目录中:" + curPath);
                    throw new Exception("请不要把安装在根目录中");
                }
                var dllFilename = Path.Combine(parentPath, name.Name + ".dll");
                if (File.Exists(dllFilename))
                {
                    return Assembly.LoadFrom(dllFilename);
                }
                parentPath = Path.Combine(parentPath, "Tools");
                dllFilename = Path.Combine(parentPath, name.Name + ".dll");
                if (File.Exists(dllFilename))
                {
                    return Assembly.LoadFrom(dllFilename);
                }
                LogHelper.Debug($"找不到程序集{dllFilename}!");
                // Returning null lets the runtime report the original load failure.
                return null!;
            };
        }

        public static void RegeditUserStateModuleEvent()
        {
            SELBETROEnviroment.RegeditUserStateModuleEvent("topicmessage", static () =>
            {
                return AjaxResult.Error("未实现");
            });
            SELBETROEnviroment.RegeditUserStateModuleEvent("topicmessage", static () =>
            {
                OVSpeecher.Current.GetSpeech(SELBETROEnviroment.MainConfig.SpeechType).Synthesis("");
                return AjaxResult.Error("未实现");
            });
        }

        public static void RegeditWorkTaskProvider(IMainForm mainFrm)
        {
            // A new provider replaces any earlier one in _workTaskProvider, and Close disposes
            // whichever one is current.
            _workTaskProvider = new();
            // Results of the "rolluserstate" pull task are forwarded to the main form's
            // UserStateChanged.
            _workTaskProvider.RegisterTaskEvent(
                "rolluserstate",
                new UserStatePullTask(),
                result =>
                {
                    mainFrm.UserStateChanged(result);
                });
            // With AutoOpen off, the task is registered but the provider is not started here.
            if (SELBETROEnviroment.MainConfig.AutoOpen)
            {
                _workTaskProvider.Start();
            }
        }

        /// <summary>
        /// 重启如知
        /// </summary>
        /// <param name="executablePath">可执行文件路径</param>
        public static void RestartRufang(string executablePath)
        {
            // An empty path does nothing. The new instance receives this process's arguments, and
            // the current process is not ended here.
            if (string.IsNullOrEmpty(executablePath))
            {
                return;
            }
            var startInfo = new ProcessStartInfo
            {
                FileName = executablePath,
                UseShellExecute = true,
                Arguments = GetCommandLineArguments()
            };
            Process.Start(startInfo);
        }

        /// <summary>
        /// 运行本地
        /// </summary>
        public static async Task RunAsync()
        {
            try
            {
                // Service processes left over from an earlier run are closed first, so the one
                // started below is the only instance.
                ProcessHelper.CloseProcess(ServerName, true);

                // DoEvents lets queued window messages run between the blocking startup steps, so
                // the UI keeps responding.
                Application.DoEvents();

                if (SELBETROEnviroment.MainConfig.AutoStartLocalServer)
                {
                    RunServer();
                }

                SELBETROEnviroment.TryDefaultWorkDir();
                SELBETROEnviroment.TryDefaultReplaceDir();
                SELBETROEnviroment.TryDefaultCachedDir();

                // Data\proc.dat under the base directory. InitEnviroment uses its presence as a
                // marker, and the file is then rewritten with the current process id, for example
                // "12345".
                var procFilename = Path.Combine(AppContext.BaseDirectory, "Data", "proc.dat");
                InitEnviroment(procFilename);

                FileHelper.ReWriteFile(procFilename, $"{Environment.ProcessId}");

                ServerSearcher.Instance.LoadHistory();

                Application.DoEvents();

                // With no saved server address the user must pick one. Cancelling shows a hint and
                // asks the message loops to close, skipping the rest of startup.
                if (string.IsNullOrEmpty(SELBETROEnviroment.MainConfig.RFServerUri))
                {
                    if (SelectServerUri() != DialogResult.OK)
                    {
                        MessageBox.Show("请输入云枢服务地址");
                        Application.Exit();
                        return;
                    }
                }
                // 获取当前地址服务器的系统信息
                if (SELBETROEnviroment.CurrentOS is not null || SetCurrentOS(SELBETROEnviroment.MainConfig.RFServerUri!))
                {
                    CreateMapping();
                }
                else if (SelectServerUri() == DialogResult.OK)
                {
                    CreateMapping();
                }
                else
                {
                    Environment.Exit(0);
                    return;
                }

                // The WebView environment is built only when a WebView2 runtime is present.
                // Otherwise startup continues without it.
                if (IsWebView2Installed())
                {
                    await SELBETROEnviroment.BuildWebViewEnvironment();
                }

                WorkFileMappingMonitorManager.Instance.Configurate();

                // The pipe listener starts after the mapping monitor is configured but before the
                // monitor is started.
                ListenPipeServer();

                Application.DoEvents();
                Application.DoEvents();

                WorkFileMappingMonitorManager.Instance.Start();

                RecentlyFileManager.Instance.Load();

                FileAssociationManager.Instance.Init();

                ImageCache.Instance.Start();

                RegeditUserStateModuleEvent();

                // The HTTP module server is opened last, after caches, file associations and
                // user-state events are in place.
                StartModuleServer().Open();
            }
            catch (Exception ex)
            {
                // Any failure is logged and shown. Steps after the failing one are skipped, and
                // the exception is not rethrown.
                LogHelper.Error(ex, "加载本地资源与服务失败");
                MessageBox.Show("加载本地资源与服务失败:" + ex.Message, "温馨提醒");
            }
        }

        /// <summary>
        /// 检查webview2是否已安装
        /// </summary>
        /// <returns></returns>
        public static bool IsWebView2Installed()
        {
            try
            {
                // This call throws when no runtime is found. Any exception, or an empty version
                // string, counts as not installed.
                var version = Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString();
                return !string.IsNullOrEmpty(version);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        public static Process? RunServer()
        {
            var procFilename = Path.Combine(AppContext.BaseDirectory, ServerName);
            // Without the service executable next to the app, nothing is started and null is
            // returned.
            if (!File.Exists(procFilename))
            {
                LogHelper.Error("找不到本地主应用程序，请重新下载客户端");
                MessageBox.Show("找不到本地主应用程序，请重新下载客户端", "温馨提醒");
                return null;
            }
            // When PARENT_PROCESS_ID is set in the environment, existing service processes are
            // closed before another one is started.
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PARENT_PROCESS_ID")))
            {
                ProcessHelper.CloseProcess(ServerName, true);
            }
            List<string> list = ["--urls=\"http://127.0.0.1:5248\""];

            var args = " " + string.Join(" ", list);
            try
            {
                // Start failures are caught, logged and shown, and null is returned as in the
                // missing-file case.
                var proc = ProcessHelper.StartProcess(procFilename, args, true);
                return proc;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "启动主应用失败");
                MessageBox.Show("启动主应用失败:" + ex.Message, "温馨提醒");
                return null;
            }
        }

        /// <summary>
        /// 检查服务状态
        /// </summary>
        /// <returns></returns>
        public static bool CheckServerRun()
        {
            var procName = ServerName;
            // GetProcessesByName expects a name without the extension, so
            // "DrabeNex.DccService.exe" becomes "DrabeNex.DccService".
            if (procName.EndsWith(".exe"))
            {
                procName = procName[..^4];
            }
            var procs = Process.GetProcessesByName(procName);
            return procs is not null && procs.Length > 0;
        }

        public static void StopServer()
        {
            ProcessHelper.CloseProcess(ServerName, true);
        }

        /// <summary>
        /// 选择服务地址
        /// </summary>
        /// <returns></returns>
        public static DialogResult SelectServerUri()
        {
            var mainFrm = new ServerSelectFrm
            {
                ShowInTaskbar = true,
            };
            // OK with a non-empty SelectUri saves the address through SetServerUri. OK with an
            // empty SelectUri is still returned as OK, but nothing is saved. This method does not
            // fetch server OS info.
            var result = mainFrm.ShowDialog();
            if (result == DialogResult.OK && !string.IsNullOrEmpty(mainFrm.SelectUri))
            {
                SetServerUri(mainFrm.SelectUri);
                return DialogResult.OK;
            }
            return result;
        }

        /// <summary>
        /// Queries the server's OS info through ServerSearcher.CheckOS. On success it adds the info
        /// to the history, sets CurrentOS and saves the address. An empty uri or an error result
        /// returns false, and the failure is logged and shown only when hasDialog is true.
        /// </summary>
        public static bool SetCurrentOS(string uri, bool hasDialog = false)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return false;
            }
            var aResult = ServerSearcher.Instance.CheckOS(uri);
            if (aResult.IsError || aResult.Data is null)
            {
                if (hasDialog)
                {
                    LogHelper.Error("获取服务器系统类型失败：" + aResult.Message);
                    MessageBox.Show(aResult.Message, "温馨提醒");
                }
                return false;
            }
            ServerSearcher.Instance.AddOSHistory(aResult.Data);
            SELBETROEnviroment.CurrentOS = aResult.Data;
            SetServerUri(uri);
            return true;
        }

        public static void SetServerUri(string uri)
        {
            // The address is written to both MainConfig and UserConfig, and both are saved so the
            // two stay in step.
            SELBETROEnviroment.MainConfig.RFServerUri = uri;
            UserConfig.Instance.RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            SELBETROEnviroment.SaveMainConfig();
            ConfigHelper.SaveUserConfig();
        }

        /// <summary>
        /// 检查并执行自动更新
        /// </summary>
        /// <returns>true 表示启动了更新流程，主程序应退出</returns>
        public static bool UpdateNeeded()
        {
            try
            {
                var updateServerUrl = GetUpdateServerUrl();

                if (string.IsNullOrEmpty(updateServerUrl))
                {
                    LogHelper.Debug("[AppInitializer] 未配置更新服务器地址，跳过更新检查");
                    return false;
                }

                var currentVersion = GetAppVersion();
                // The updater version is reported as the main assembly version.
                var updaterVersion = currentVersion;

                // GetAwaiter().GetResult() blocks the calling thread until the check and any
                // prompt finish. It rethrows the original exception rather than an
                // AggregateException, and the catch below turns it into false.
                var result = AutoUpdater.CheckUpdateAsync(
                    updateServerUrl: updateServerUrl,
                    currentVersion: currentVersion,
                    updaterVersion: updaterVersion).GetAwaiter().GetResult();

                if (result)
                {
                    LogHelper.Info("[AppInitializer] 已启动升级程序，主程序即将退出");
                }

                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads AutoUpdate.ServerUrl from appsettings.json in the base directory, shaped as
        /// {"AutoUpdate":{"ServerUrl":"..."}}. A missing file, a missing property or a blank value
        /// gives null. A parse error or a non-string value throws inside the try and is logged
        /// before null is returned.
        /// </summary>
        private static string? GetUpdateServerUrl()
        {
            try
            {
                var path = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
                if (File.Exists(path))
                {
                    using var json = System.Text.Json.JsonDocument.Parse(File.ReadAllText(path));
                    if (json.RootElement.TryGetProperty("AutoUpdate", out var au) &&
                        au.TryGetProperty("ServerUrl", out var url))
                    {
                        var urlStr = url.GetString();
                        if (!string.IsNullOrWhiteSpace(urlStr))
                            return urlStr;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "[AppInitializer] 读取更新服务器配置失败");
            }

            return null;
        }

        private static string GetAppVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version?.ToString() ?? "1.0.0.0";
        }

        private static string GetCommandLineArguments()
        {
            // Element 0 is the program path and is dropped. The rest are joined with single
            // spaces, and no arguments gives an empty string.
            var args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
            {
                return string.Join(" ", args.Skip(1));
            }
            return string.Empty;
        }
    }
}

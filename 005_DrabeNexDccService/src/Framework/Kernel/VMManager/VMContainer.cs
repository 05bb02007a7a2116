/*
 * Launches helper VM processes and keeps the clients connected to them. Configurate resolves and
 * creates the vms root and its vmt subfolder. Startup optionally runs a script builder, starts the
 * VM executable with kernel, module, token, type and host-URI arguments, and records it with
 * ProcessManager. For local TCP or named-pipe types it then waits for the endpoint and connects a
 * client. The client list is shared by reference with KernelFactory, which binds clients to
 * kernels. Startup reports failures as an error result instead of throwing.
 */
using System.Diagnostics;
using System.IO.Pipes;
using System.Runtime.Loader;

using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.UserProcess;

namespace DrabeNex.DccService.Framework.Kernel.VMManager;

public class VMContainer
{
    /// <summary>
    /// Exposed by reference through Clients, so KernelFactory adds and removes entries in this same
    /// list.
    /// </summary>
    private List<IVMClient> processList = new List<IVMClient>();
    /// <summary>
    /// The first port handed out; NextPort moves forward from it.
    /// </summary>
    private int _currPort = 26026;
    //存放拓展虚拟机的根目录 appbase/../vms
    private string _vmcdir = string.Empty;
    //存放虚拟机启动目录
    private string _vmtdir = string.Empty;
    public List<IVMClient> Clients { get { return processList; } }
    public void Configurate()
    {
        // Uses VMContainerRoot/vms when it is configured, and otherwise a vms folder beside the
        // application folder. For example, base /app/bin/ resolves to /app/vms after GetFullPath.
        string vmsRoot = string.IsNullOrWhiteSpace(OSRuntime.Config.VMContainerRoot) ? Path.Combine(AppContext.BaseDirectory, $"..{Path.DirectorySeparatorChar}", "vms") : Path.Combine(OSRuntime.Config.VMContainerRoot, "vms");
        _vmcdir = Path.GetFullPath(vmsRoot);
        if (!Directory.Exists(_vmcdir))
        {
            Directory.CreateDirectory(_vmcdir);
        }
        _vmtdir = Path.Combine(_vmcdir, "vmt");
        if (!Directory.Exists(_vmtdir))
        {
            Directory.CreateDirectory(_vmtdir);
        }

    }

    public int NextPort()
    {
        // While the list is empty, the starting port is returned unchanged and unchecked. After
        // that, the search begins one above the last port and skips busy ports: last 26026 with
        // 26027 in use yields 26028, which becomes the new _currPort.
        if (processList.Count == 0) return _currPort;
        int port = _currPort + 1;
        while (NetworkUtility.IsPortInUse(port))
        {
            port++;
        }
        this._currPort = port;

        return this._currPort;
    }

    public AjaxResult Startup(string kernelName, VMConfig config)
    {
        IVMClient? loClient=null;
        try
        {
            ProcessManager.Close("SELBETRO.VirtualMachine.dll");
            Process? p = null;

            string path = config.Provider;
            // Relative providers resolve against the app base folder. If the file is missing, no
            // process is launched and p stays null, so no client connects below.
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(AppContext.BaseDirectory, path);
            }
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                LogHelper.WriteInfoLine("启动本地虚拟机[" + path + "]...");

                ProcessHelper.CloseProcessByModule(path);

                // The optional script builder is named like Provider, a type followed by an
                // assembly after a comma. It is configured and built before the VM process starts.
                if (!string.IsNullOrEmpty(config.ScriptBuilder))
                {

                    var builders = config.ScriptBuilder.Split(",");
                    if (builders.Length > 1)
                    {
                        AssemblyLoadContext.Default.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, builders[1].Trim() + ".dll"));
                    }

                    var instaceType = ReflectionUtility.FindType(config.ScriptBuilder, true);
                    if (instaceType != null && ReflectionUtility.HasInterface<IVMScriptBuilder>(instaceType))
                    {
                        IVMScriptBuilder? scriptBuilder = Activator.CreateInstance(instaceType) as IVMScriptBuilder;
                        if (scriptBuilder != null)
                        {
                            scriptBuilder.Configurate(kernelName, config);
                            scriptBuilder.Build();
                        }
                    }
                }

                string hostUri = "http://127.0.0.1:5000";
                if (OSRuntime.Urls.Count > 0)
                {
                    hostUri = OSRuntime.Urls.FirstOrDefault() ?? "";
                    hostUri = hostUri.Replace("*", "127.0.0.1");
                }

                // The arguments tell the child which kernel and module it serves and where this
                // service listens.
                string vmArgs = $"--kernel {kernelName} --module {config.Name} --token {config.Token}  --type {config.Type} --hosturi {hostUri} --port {config.Port}";
                //启动子进程，并将输出写入当前控制台，不单独写日志文件
                p = new Process();
                p.StartInfo.FileName = path;
                p.StartInfo.Arguments = vmArgs ?? "";
                // The agent runs in this service's folder, where the script builder writes its jobs.
                p.StartInfo.WorkingDirectory = AppContext.BaseDirectory;
                p.StartInfo.UseShellExecute = false;
                // Standard output lines reach the log through Process_OutputDataReceived once
                // BeginOutputReadLine starts reading.
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = false;
                p.EnableRaisingEvents = true;
                p.OutputDataReceived += Process_OutputDataReceived;
                p.ErrorDataReceived += Process_OutputDataReceived;
                bool startRet = p.Start();
                LogHelper.WriteInfoLine($"VM Process [{p.Id}] Start Result：{startRet}");
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();


                // Records the process with ProcessManager, whose CloseAll KernelFactory calls at
                // shutdown.
                var processConext = new ProcessManagerContext()
                {
                    Id = Guid.NewGuid().ToString(),
                    ProcessId = p.Id,
                    Command = path,
                    ProcessDirectory = Path.GetDirectoryName(path) ?? "",
                    ProcessName = p.ProcessName,
                    ProcessArguments = vmArgs
                };
                ProcessManager.Endpoints.Add(processConext);

                LogHelper.WriteInfoLine("本地虚拟机[" + path + "]启动成功!");
            }

            // A client is made only when this call launched a process and an IP is set. The remote
            // REST and inner types create no client here.
            switch (config.Type)
            {
                case (int)InvokeType.LocalProcessAsTcpServer:
                    if (p != null && !string.IsNullOrEmpty(config.IP))
                    {
                        bool portopen = true;
                        try
                        {
                            LogHelper.WriteInfoLine($"端口[{config.Port}]检测中");
                            (new RetryUtility<Exception>()).Execute(() =>
                            {
                                // Throws while the port is not yet listening so that RetryUtility
                                // tries again. An exception that is still thrown after the retries
                                // reaches the catch, and no client is created.
                                if(!NetworkUtility.IsPortInUse(config.Port))
                                {
                                    Console.Write(".");
                                    throw new Exception("未打开");
                                }
                             
                            }, new TimeSpan(0, 0, 5), 3);

                            LogHelper.WriteInfoLine($"端口[{config.Port}]已打开");
                        }
                        catch
                        {
                            LogHelper.WriteInfoLine($"端口[{config.Port}]未打开");
                            portopen = false;
                        }

                        if(portopen)
                        {
                            loClient = new VMTcpClient(kernelName, config.IP, config.Port);
                            // The client is added before Connect so that the outer catch can take
                            // it back out if connecting throws.
                            processList.Add(loClient);
                            loClient.Connect(config.Token,config.SSL);
                        }
                        
                    }
                    break;
                case (int)InvokeType.LocalProcessAsNamePiple:
                    // The pipe is named after config.Name. IP is only checked for being non-empty.
                    if (p != null && !string.IsNullOrEmpty(config.IP))
                    {
                        //检测该pipe是否已经打开
                        bool pipeflag = true;
                        try
                        {
                            LogHelper.WriteInfoLine($"管道[{config.Name}]检测中");
                          
                            (new RetryUtility<Exception>()).Execute(() =>
                            {
                                // 尝试连接到命名管道
                                using (NamedPipeClientStream npClient = new NamedPipeClientStream(".", config.Name, PipeDirection.InOut, PipeOptions.None))
                                {
                                    // This probe only proves that the pipe server accepts
                                    // connections. It is closed before the real client opens its
                                    // own connection.
                                    npClient.Connect(5000);
                                    npClient.Close();
                                    npClient.Dispose();
                                }
                            }, new TimeSpan(0, 0, 5), 3);

                            
                            LogHelper.WriteInfoLine($"管道[{config.Name}]已打开");
                        }
                        catch  
                        {
                            LogHelper.WriteInfoLine($"管道[{config.Name}]未打开");
                            pipeflag = false;
                        }
                        
                        if(pipeflag)
                        {
                            loClient = new VMNamePipleClient(kernelName, config.Name);
                            processList.Add(loClient);
                            loClient.Connect(config.Token,config.SSL);
                        }
                       

                    }
                    break;
                case (int)InvokeType.RemoteProcessAsRestCall:
                    break;
                case (int)InvokeType.Inner:
                    break;

            }

            // Success is returned even when no process started or no client connected.
            return AjaxResult.Success("ok");
        }
        catch (Exception ex)
        {

            // A client whose Connect threw is taken back out of the shared list.
            if(loClient!=null)
            {
                processList.Remove(loClient);
            }

            return AjaxResult.Error("在启动内核的虚拟机时报错:" + ex.Message);
        }
    }

    private void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
    {
        // Blank lines from the child are dropped, and every other output line is logged.
        if (!string.IsNullOrEmpty(e.Data))
        {
            LogHelper.Info(e.Data);
        }
    }

    #region 文件操作工具

    /// <summary>
    /// 文件复制
    /// </summary>
    /// <param name="srcDir"></param>
    /// <param name="destDir"></param>
    private void copyDir(string srcDir, string destDir)
    {
        var srcDirInfo = new DirectoryInfo(srcDir);
        var destDirInfo = new DirectoryInfo(destDir);
        // Refuses a destination inside the source, because the recursion would otherwise copy its
        // own output: /a to /a/b throws.
        if (destDirInfo.FullName.StartsWith(srcDirInfo.FullName, StringComparison.CurrentCultureIgnoreCase))
        {
            throw new Exception("cannot copy parent to child directory.");
        }

        // A missing source does nothing and raises no error.
        if (!srcDirInfo.Exists) return;

        if (!destDirInfo.Exists)
            destDirInfo.Create();

        var files = srcDirInfo.GetFiles();
        foreach (var file in files)
        {
            copyFile(file.FullName, destDirInfo.FullName);
        }

        var dirs = srcDirInfo.GetDirectories();
        foreach (var dir in dirs)
        {
            copyDir(dir.FullName, Path.Combine(destDirInfo.FullName, dir.Name));
        }
    }

    /// <summary>
    /// 文件复制
    /// </summary>
    /// <param name="srcFile"></param>
    /// <param name="destDir"></param>
    private void copyFile(string srcFile, string destDir)
    {
        var destDirInfo = new DirectoryInfo(destDir);
        var filename = Path.GetFileName(srcFile);
        if (!File.Exists(srcFile)) return;

        if (!destDirInfo.Exists)
            destDirInfo.Create();

        var newFile = Path.Combine(destDirInfo.FullName, filename);

        // An existing destination file is replaced only when the source was written later. Sources
        // that are equal in age or older are skipped.
        if (File.Exists(newFile))
        {
            //原文件
            var srcFileLastWriteTime = File.GetLastWriteTime(srcFile);
            //目标文件
            var destFileLastWriteTime = File.GetLastWriteTime(newFile);

            if (srcFileLastWriteTime <= destFileLastWriteTime)
                return;
        }


        File.Copy(srcFile, newFile, true);
    }

    #endregion
}

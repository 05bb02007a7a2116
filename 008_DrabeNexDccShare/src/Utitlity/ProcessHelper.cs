/*
 * Stops other processes by name or by executable path, restarts an executable with elevation, and
 * launches child processes whose standard output and error are read asynchronously. Every Process
 * object obtained for stopping is disposed after use. The stopping methods log or skip the
 * failures they catch for one process and move on to the next. The launching methods return the
 * started Process, which the caller owns.
 */
using DrabeNex.DccShare.Logs;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DrabeNex.DccCore.Utility
{
    public class ProcessHelper
    {
        /// <summary>
        /// 关闭所有残留的主应用程序进程（排除自身以外的进程）。
        /// </summary>
        public static void CloseProcess(string processName, bool excludeSelf = true)
        {
            try
            {
                // GetProcessesByName expects a name without its extension, so a lowercase ".exe"
                // suffix is removed. For example, "App.exe" becomes "App".
                if (processName.EndsWith(".exe"))
                    processName = processName[..^4];
                var localByName = Process.GetProcessesByName(processName);
                var currentProcessId = Environment.ProcessId;
                foreach (var proc in localByName)
                {
                    // The using declaration disposes each Process at the end of its iteration,
                    // including the skipped current process.
                    using var ownedProc = proc;
                    // ✅ 排除自身进程
                    if (excludeSelf && proc.Id == currentProcessId)
                        continue;

                    try
                    {
                        proc.Kill();
                        // Waits at most 3000 ms for the exit. The return value is not checked, so
                        // the log line follows either way.
                        proc.WaitForExit(3000);

                        LogHelper.Info($"已终止残留主应用进程 PID={proc.Id}");
                    }
                    catch (Exception ex)
                    {
                        // A failure on one process is logged, and the loop moves on.
                        LogHelper.Error(ex, "关闭进程失败");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when listing the processes fails, in which case nothing is stopped.
                LogHelper.Error(ex, "获取" + processName + "进程列表失败");
            }
        }
        /// <summary>
        /// Kills every other process started from the executable at modulePath.
        /// </summary>
        public static void CloseProcessByModule(string modulePath)
        {
            var fullPath = Path.GetFullPath(modulePath);
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    // Reading MainModule can throw for processes this one cannot inspect, and the
                    // catch below skips those. Paths are compared case-insensitively with the full
                    // form of modulePath.
                    if (process.Id != Environment.ProcessId && string.Equals(process.MainModule?.FileName, fullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // The kill is requested without waiting for the process to exit.
                        process.Kill();
                    }
                }
                catch (Exception ex) when (ex is System.ComponentModel.Win32Exception or InvalidOperationException or NotSupportedException)
                {
                    // 无权访问的进程跳过
                }
                finally
                {
                    // Every Process from GetProcesses is disposed, whether it matched or not.
                    process.Dispose();
                }
            }
        }
        public static void RunAsElevated(string? fileName)
        {
            // An empty name falls back to the current executable. A missing file, or no file name
            // at all, returns without starting anything.
            if (string.IsNullOrEmpty(fileName))
                fileName = Process.GetCurrentProcess().MainModule?.FileName;
            if (!File.Exists(fileName))
                return;

            // Shell execution with the "runas" verb asks Windows to start the program elevated,
            // and this process keeps running.
            var processInfo = new ProcessStartInfo()
            {
                UseShellExecute = true,
                WorkingDirectory = AppContext.BaseDirectory,
                FileName = fileName,
                Verb = "runas"
            };

            try
            {
                Process.Start(processInfo);
            }
            catch (Exception ex)
            {
                // A failed or declined start is logged, not thrown.
                LogHelper.Error(ex, "以管理员权限启动应用程序失败");
                return;
            }
        }

        public static Process StartProcess(string fileName, string arguments, bool noWindow = true)
        {
            Process Process = new()
            {
                StartInfo =
                {
                    FileName = fileName,
                    // The program's own folder (a symbolic link followed to where the program is),
                    // so a program that reads its settings from its working directory finds them.
                    WorkingDirectory = Path.GetDirectoryName(RealPath(fileName)),
                    Arguments = arguments,
                    UseShellExecute = false,
                    CreateNoWindow = noWindow,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                },
                EnableRaisingEvents = true
            };
            // The child receives this process's id and name through its environment.
            Process.StartInfo.EnvironmentVariables["PARENT_PROCESS_ID"] = Process.GetCurrentProcess().Id.ToString();
            Process.StartInfo.EnvironmentVariables["PARENT_PROCESS_NAME"] = Process.GetCurrentProcess().ProcessName;
            // Both streams are logged line by line at debug level, and e.Data is null when a
            // stream ends.
            Process.OutputDataReceived += (sender, e) =>
            {
                LogHelper.Debug("收到返回消息：" + e?.Data);
            };
            Process.ErrorDataReceived += (sender, e) =>
            {
                LogHelper.Debug("收到返回消息：" + e?.Data);
            };
            Process.Start();
            // Asynchronous reading can only begin after Start. It keeps the redirected pipes
            // drained so the child does not block on full output buffers.
            Process.BeginOutputReadLine();
            Process.BeginErrorReadLine();
            return Process;
        }
        /// <summary>The path with its symbolic links followed (realpath); as given on Windows or when it cannot be resolved.</summary>
        private static string RealPath(string path)
        {
            // On Windows the path is used as given.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return path;
            // With a null buffer, realpath allocates the result, which must be released with free.
            // A null return, such as for a missing file, falls back to the input.
            var real = realpath(path, IntPtr.Zero);
            if (real == IntPtr.Zero) return path;
            try { return Marshal.PtrToStringAnsi(real) ?? path; }
            finally { free(real); }
        }

        [DllImport("libc")]
        private static extern IntPtr realpath(string path, IntPtr resolved);

        [DllImport("libc")]
        private static extern void free(IntPtr pointer);

        public static System.Diagnostics.Process? StartProcess(string tag, string processDirectory, string processName, string processArguments)
        {
            var fullPath = Path.Combine(processDirectory, processName);
            System.Diagnostics.Process process = new();
            process.StartInfo.FileName = "dotnet";
            // The program runs through the dotnet host with its path quoted, so spaces survive.
            // processArguments are appended unquoted.
            process.StartInfo.Arguments = "\"" + fullPath + "\" " + processArguments;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.CreateNoWindow = true;
            process.EnableRaisingEvents = true;
            var result = process.Start();
            // Output and error are read with no handlers attached, so the child's output is
            // consumed and discarded.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Null is returned when Start reports that no new process was started.
            if (!result)
            {
                return null;
            }
            return process;
        }
    }
}

/*
 * Launches, relaunches and stops child processes that run a program file through a host command,
 * and logs their output to the console. Start and Restart build the command line from the host
 * command, the combined directory and file path, and the extra arguments, then record the new PID
 * in a ProcessManagerContext. Stopping works by name, not by PID: Close finds running processes
 * whose command line contains the name and kills each one. It uses pgrep and kill on Unix-like
 * systems and wmic on Windows. Endpoints is a shared static list that CloseAll walks; Start and
 * Restart do not add to it, so callers register contexts there themselves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DrabeNex.DccService.Framework.Contracts.UserProcess
{
    public class ProcessManager
    {
        /// <summary>
        /// Shared by all callers; CloseAll stops only the entries added here.
        /// </summary>
        public static List<ProcessManagerContext> Endpoints { get; set; } = new List<ProcessManagerContext>();
        /// <summary>
        /// Prints the error and returns null when the launch throws, so callers must check the
        /// result before registering it.
        /// </summary>
        public static ProcessManagerContext Start(string id, string command, string processDirectory, string processName, string processArguments)
        {
            ProcessManagerContext manager = null;
            //Argument[0]只需要提供进程路径
            string ProcessArguments = System.IO.Path.Combine(processDirectory, processName);
            //启动新进程
            var newProcess = new Process();
            newProcess.StartInfo.FileName = command;
            // Example: command "dotnet", directory "/opt/k", name "K1.dll" and arguments "--port
            // 9000" give the command line dotnet "/opt/k/K1.dll" --port 9000.
            newProcess.StartInfo.Arguments = "\"" + ProcessArguments + "\" " + processArguments;
            // Redirection requires UseShellExecute to be false. Without the redirects, the data
            // events below would never fire.
            newProcess.StartInfo.UseShellExecute = false;
            newProcess.StartInfo.RedirectStandardOutput = true;
            newProcess.StartInfo.RedirectStandardError  = true;
            newProcess.StartInfo.CreateNoWindow = true;
            newProcess.EnableRaisingEvents = true;

            newProcess.OutputDataReceived += new DataReceivedEventHandler(Process_OutputDataReceived);
            newProcess.ErrorDataReceived += new DataReceivedEventHandler(Process_ErrorDataReceived);
            try
            {
                newProcess.Start();
                // The asynchronous reads can begin only after Start, and they are what raise
                // OutputDataReceived and ErrorDataReceived for each line.
                newProcess.BeginOutputReadLine();
                newProcess.BeginErrorReadLine();
                manager = new ProcessManagerContext()
                {
                    Id = id,
                    Command = command,
                    ProcessId = newProcess.Id,
                    ProcessDirectory = processDirectory,
                    ProcessName = processName,
                    ProcessArguments = processArguments
                };
                Console.WriteLine($"{id}启动成功：进程ID={manager.ProcessId}");
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(id + "启动异常：" + ex.Message);
            }
            return manager;
        }

        /// <summary>
        /// Launches a fresh instance from the stored settings without stopping any running one,
        /// then updates ProcessId on the same context object. A reference already held in Endpoints
        /// therefore sees the new PID. On failure it returns null, and the context keeps its old
        /// PID.
        /// </summary>
        public static ProcessManagerContext Restart(ProcessManagerContext endpoint)
        {
            ProcessManagerContext manager = null;
            //Argument[0]只需要提供进程路径
            string ProcessArguments = System.IO.Path.Combine(endpoint.ProcessDirectory, endpoint.ProcessName);
            //启动新进程
            var newProcess = new Process();
            newProcess.StartInfo.FileName = endpoint.Command;
            newProcess.StartInfo.Arguments = "\"" + ProcessArguments + "\" " + endpoint.ProcessArguments;
            newProcess.StartInfo.UseShellExecute = false;
            newProcess.StartInfo.RedirectStandardOutput = true;
            newProcess.StartInfo.RedirectStandardError  = true;
            newProcess.StartInfo.CreateNoWindow = true;
            newProcess.EnableRaisingEvents = true;

            newProcess.OutputDataReceived += new DataReceivedEventHandler(Process_OutputDataReceived);
            newProcess.ErrorDataReceived += new DataReceivedEventHandler(Process_ErrorDataReceived);
            try
            {
                newProcess.Start();
                newProcess.BeginOutputReadLine();
                newProcess.BeginErrorReadLine();
                manager = endpoint;
                manager.ProcessId = newProcess.Id;
                Console.WriteLine($"{endpoint.Id}重启成功：进程ID={newProcess.Id}");
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(endpoint.Id + "重启异常：" + ex.Message);
            }
            return manager;
        }

        public static void Close(string processName)
        {
            // Environment.OSVersion.Platform is Win32NT on Windows, which starts with "win"; any
            // other platform value takes the Unix path.
            if (!Environment.OSVersion.Platform.ToString().StartsWith("win", StringComparison.CurrentCultureIgnoreCase))
            {
                CloseUnix(processName);
            }
            else
            {
                CloseWindows(processName);
            }
        }

        /// <summary>
        /// Kills by each entry's ProcessName. Any process whose command line contains that name is
        /// stopped too, not only the PIDs recorded here.
        /// </summary>
        public static void CloseAll()
        {
            foreach (var item in Endpoints)
            {
                Close(item.ProcessName);
            }
        }

        private static void Process_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            // The PID prints as 0 when the sender is not a Process.
            var pid = 0;
            var p = sender as Process;
            if (p != null)
            {
                pid = p.Id;
            }
            // e.Data is null when the stream closes, so the last line printed holds only the PID
            // prefix. The output handler below prints the same way.
            Console.WriteLine($"{pid}>{e.Data}");
        }

        private static void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            var pid = 0;
            var p = sender as Process;
            if (p != null)
            {
                pid = p.Id;
            }
            Console.WriteLine($"{pid}>{e.Data}");
        }

        private static void CloseUnix(string processName)
        {
            // pgrep -f matches the name against full command lines and prints one PID per line.
            var psi = new ProcessStartInfo()
            {
                FileName = "pgrep",
                Arguments = "-f " + processName,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            var p = new Process() { StartInfo = psi };
            p.Start();
            p.WaitForExit();
            string output = p.StandardOutput.ReadToEnd();
            p.Dispose();
            if (!string.IsNullOrWhiteSpace(output))
            {
                char[] delimiters = { '\n', '\r' };
                //id流
                var sp = output.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                // Each PID gets its own kill -9, which ends the process without letting it handle
                // the signal.
                foreach (var item in sp)
                {
                    psi = new ProcessStartInfo()
                    {
                        FileName = "kill",
                        Arguments = "-9 " + item,
                        RedirectStandardOutput = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    };
                    p = new Process() { StartInfo = psi };
                    p.Start();
                    p.WaitForExit();
                    string killOutput = p.StandardOutput.ReadToEnd();
                    p.Dispose();
                }
            }
        }

        private static void CloseWindows(string processName)
        {
            // The list format prints each process as CommandLine=... and ProcessId=... lines,
            // which FindProcessIdByCommandLine pairs up.
            string output = RunWmicCommand("process get CommandLine,ProcessId /format:list");
            var sp = output.Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            var ids = FindProcessIdByCommandLine(sp, processName);
            foreach (var id in ids)
            {
                KillProcess(id);
            }
        }

        private static string RunWmicCommand(string arguments)
        {
            using (Process process = new Process())
            {
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.Arguments = $"/c wmic {arguments}";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();

                return process.StandardOutput.ReadToEnd();
            }
        }
        /// <summary>
        /// For every line that contains searchString, takes the next line as that process's
        /// ProcessId entry and parses the text after '='. Example: "CommandLine=dotnet C:\k\K1.dll"
        /// followed by "ProcessId=4312", searched with "K1.dll", yields 4312. A next line that does
        /// not parse as an int is skipped.
        /// </summary>
        private static List<int> FindProcessIdByCommandLine(string[] outputLines, string searchString)
        {
            List<int> arr = new List<int>();
            for (int i = 0; i < outputLines.Length; i++)
            {
                string line = outputLines[i];
                if (string.IsNullOrWhiteSpace(line))
                    continue;


                if (line.Contains(searchString))
                {
                    int nextLineIndex = i + 1;
                    if (nextLineIndex < outputLines.Length && int.TryParse(outputLines[nextLineIndex].Split('=')[1], out int processId))
                    {
                        arr.Add(processId);
                    }
                }
            }
            return arr;
        }

        /// <summary>
        /// Kill(true) stops the whole process tree. A PID that has already exited makes
        /// GetProcessById throw ArgumentException. Every exception here is ignored, so Close does
        /// not stop partway because one process fails.
        /// </summary>
        private static void KillProcess(int? processId)
        {
            try
            {
                if (processId == null)
                    return;

                using (Process process = Process.GetProcessById(processId.Value))
                {
                    process?.Kill(true);
                    process?.WaitForExit();
                }
            }
            catch (ArgumentException)
            {
            }
            catch (Exception)
            {
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using DrabeNex.Dcc.Tests.Core;

namespace DrabeNex.Dcc.Tests.Service
{
    /// <summary>
    /// The service as its own process on a free 127.0.0.1 port, started from a fresh copy of its
    /// build output (so each host has its own database, keys and logs). The net48 client tests
    /// start it too.
    /// </summary>
    public sealed class ServiceHost : IDisposable
    {
        private readonly TestDirectory _dir = new TestDirectory();
        private readonly ProcessStartInfo _start;
        private Process _process;

        public ServiceHost(IDictionary<string, string> environment = null)
        {
            CopyBuild(_dir.Path);

            var port = LoopbackPort.Free();
            BaseAddress = new Uri($"http://127.0.0.1:{port}/");

            _start = new ProcessStartInfo("dotnet", $"DrabeNex.DccService.dll --urls {BaseAddress}")
            {
                WorkingDirectory = _dir.Path,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            _start.Environment["OSConfig__VMContainerRoot"] = _dir.Path;
            foreach (var pair in environment ?? new Dictionary<string, string>()) _start.Environment[pair.Key] = pair.Value;
            Start();
        }

        private void Start()
        {
            _process = Process.Start(_start)!;
            _process.OutputDataReceived += (s, e) => { };
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();

            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    client.GetAsync(BaseAddress).GetAwaiter().GetResult();
                    return;
                }
                catch (Exception) when (attempt < 120 && !_process.HasExited)
                {
                    Thread.Sleep(250);
                }
            }
        }

        public Uri BaseAddress { get; }

        /// <summary>The folder the service runs from (its Data, Config and logs).</summary>
        public string Folder => _dir.Path;

        /// <summary>A client that keeps the cookies the service writes and follows no redirect.</summary>
        public HttpClient CreateClient(CookieContainer cookies = null)
        {
            var handler = new HttpClientHandler { CookieContainer = cookies ?? new CookieContainer(), AllowAutoRedirect = false };
            return new HttpClient(handler) { BaseAddress = BaseAddress };
        }

        /// <summary>Copies the service's build output (of the tests' configuration) into the folder to.</summary>
        internal static void CopyBuild(string to)
        {
            var testBin = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            var configuration = new DirectoryInfo(testBin).Parent!.Name;
            var root = Path.GetFullPath(Path.Combine(testBin, "../../../../.."));
            CopyDirectory(Path.Combine(root, "005_DrabeNexDccService", "bin", configuration, "net10.0"), to);
        }

        private static void CopyDirectory(string from, string to)
        {
            foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dir.Replace(from, to));
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var relative = file.Substring(from.Length + 1);
                if (relative.StartsWith("Data" + Path.DirectorySeparatorChar + "LocalServer") || relative.StartsWith("Config") || relative.StartsWith("logs")) continue;
                File.Copy(file, Path.Combine(to, relative));
            }
        }

        /// <summary>Ends the service and starts it again on the same folder and port.</summary>
        public void Restart()
        {
            Stop();
            Start();
        }

        private void Stop()
        {
#if NETFRAMEWORK
            try { _process.Kill(); _process.WaitForExit(10000); } catch (InvalidOperationException) { }
#else
            try { _process.Kill(true); _process.WaitForExit(10000); } catch (InvalidOperationException) { }
#endif
            _process.Dispose();
        }

        public void Dispose()
        {
            Stop();
            _dir.Dispose();
        }
    }
}

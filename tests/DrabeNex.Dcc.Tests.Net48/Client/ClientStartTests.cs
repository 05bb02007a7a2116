/*
 * Starts the built client as its own Mono process in a fresh folder and checks what it leaves
 * behind. CopyClient copies the binaries found beside the assembly that holds MainConfig and
 * creates an empty Data folder. WriteMain can add a manifest before the start. Start places a
 * shell script named xdg-open in a folder put first on PATH, runs the client for at most a minute,
 * and returns the exit code, the combined output and the addresses that the script recorded. The
 * tests compare the opened address for each mode, the files and logs that a start writes, and what
 * happens with no manifest at all.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using DrabeNex.Dcc.Tests.Core;
using Xunit;

namespace DrabeNex.Dcc.Tests.Net48.Client
{
    /// <summary>
    /// The desktop client's start on Linux: each run copies the client into a throwaway folder with
    /// its own Data/main.manifest.json and starts it under Mono in its own process (it takes a named
    /// mutex and exits), with a stand-in xdg-open first on PATH that records the addresses it is asked
    /// to open. Off Windows the start ends in that browser branch.
    /// </summary>
    public class ClientStartTests
    {
        private sealed class Run
        {
            public int ExitCode;
            public string Output = "";
            public string[] Opened = Array.Empty<string>();
        }

        private static void CopyClient(TestDirectory dir)
        {
            // The client's build output is found through the folder of one of its assemblies.
            var from = Path.GetDirectoryName(typeof(DrabeNex.DccApp.MainConfig).Assembly.Location);
            foreach (var file in Directory.GetFiles(from))
            {
                var name = Path.GetFileName(file);
                // Only binaries and config files are copied, so no manifest, user data or logs
                // from another run come along.
                if (name.EndsWith(".dll") || name.EndsWith(".exe") || name.EndsWith(".config") || name.EndsWith(".so"))
                    File.Copy(file, dir.File(name));
            }
            Directory.CreateDirectory(dir.File("Data"));
        }

        private static Run Start(TestDirectory dir)
        {
            var bin = dir.File("fakebin");
            Directory.CreateDirectory(bin);
            var record = dir.File("opened.txt");
            var opener = Path.Combine(bin, "xdg-open");
            // The script appends each argument on its own line to opened.txt, so repeated calls
            // all stay in the file.
            File.WriteAllText(opener, "#!/bin/sh\nprintf '%s\\n' \"$@\" >> '" + record + "'\n");
            // File.WriteAllText leaves the execute bit unset, and without it the script could not
            // run from PATH.
            using (var chmod = Process.Start(new ProcessStartInfo("chmod", "+x \"" + opener + "\"") { UseShellExecute = false }))
                chmod.WaitForExit();

            var start = new ProcessStartInfo("mono", "DrabeNex.DccApp.exe")
            {
                WorkingDirectory = dir.Path,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8,
            };
            // Putting the script's folder first means it is found before any system xdg-open.
            start.EnvironmentVariables["PATH"] = bin + ":" + Environment.GetEnvironmentVariable("PATH");
            using var process = Process.Start(start);
            // Both streams are read before the wait starts, so a full output pipe cannot stall the
            // client.
            var output = process.StandardOutput.ReadToEndAsync();
            var error = process.StandardError.ReadToEndAsync();
            // After a timeout and kill, the plain wait makes sure the process has ended before
            // ExitCode is read.
            if (!process.WaitForExit(60000)) process.Kill();
            process.WaitForExit();
            // xdg-open is started and not waited for: give the stand-in a moment to write.
            for (var i = 0; i < 50 && !File.Exists(record); i++) System.Threading.Thread.Sleep(100);
            return new Run
            {
                ExitCode = process.ExitCode,
                Output = output.Result + error.Result,
                Opened = File.Exists(record) ? File.ReadAllLines(record).Where(l => l.Length > 0).ToArray() : Array.Empty<string>(),
            };
        }

        private static void WriteMain(TestDirectory dir, string dccMode, string server)
        {
            File.WriteAllText(dir.File(Path.Combine("Data", "main.manifest.json")),
                "{ \"DccMode\": \"" + dccMode + "\", \"RFServerUri\": \"" + server + "\" }", new UTF8Encoding(false));
        }

        /// <summary>
        /// Every case uses the same server address, so the opened address depends on the mode
        /// alone.
        /// </summary>
        [Theory]
        [InlineData("1", "http://dcc.example")]
        [InlineData("2", "http://dcctest.example")]
        [InlineData("3", "http://127.0.0.1:5169")]
        public void OffWindowsTheStartOpensTheAddressOfItsModeInTheBrowser(string dccMode, string address)
        {
            using var dir = new TestDirectory();
            CopyClient(dir);
            WriteMain(dir, dccMode, "http://127.0.0.1:5000");

            var run = Start(dir);

            // The client's output is the failure message, so a failed start shows why it failed.
            Assert.True(run.ExitCode == 0, run.Output);
            Assert.Equal(new[] { address }, run.Opened);
        }

        [Fact]
        public void TheConfigIsLoadedAndItsServerSeedsTheUserConfig()
        {
            using var dir = new TestDirectory();
            CopyClient(dir);
            // Mode 2 with a server address used nowhere else, so finding that address in the user
            // manifest proves it came from this config.
            WriteMain(dir, "2", "http://10.1.2.3:5000");

            var run = Start(dir);

            Assert.True(run.ExitCode == 0, run.Output);
            var user = File.ReadAllText(dir.File(Path.Combine("Data", "user", "user.manifest.json")));
            Assert.Contains("http://10.1.2.3:5000", user);
            // Single also asserts that exactly one Info log was written.
            var info = Directory.GetFiles(dir.File("logs"), "Info*.log").Select(File.ReadAllText).Single();
            Assert.Contains("正在初始化配置", info);
            Assert.Contains("客户端初始化完成", info);
            // The configured server does not change the address opened for mode 2.
            Assert.Equal(new[] { "http://dcctest.example" }, run.Opened);
        }

        [Fact]
        public void WithoutAConfigFileTheDefaultModeOpensTheProductAddress()
        {
            using var dir = new TestDirectory();
            CopyClient(dir);

            var run = Start(dir);

            Assert.True(run.ExitCode == 0, run.Output);
            // With no manifest, the start opens the same address as mode 1.
            Assert.Equal(new[] { "http://dcc.example" }, run.Opened);
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using DrabeNex.Dcc.Tests.Core;
using DrabeNex.Dcc.Tests.Service;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.UserProcess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.VMManager;
using Xunit;

namespace DrabeNex.Dcc.Tests.Agent
{
    /// <summary>
    /// The service's VMContainer (or the service itself) starts a throwaway copy of the built job
    /// agent under a unique program name (the process manager ends agents by name).
    /// </summary>
    public sealed class AgentTests : IDisposable
    {
        private readonly TestDirectory _dir = new TestDirectory();
        private readonly string _agent;
        private readonly VMContainer _container = new VMContainer();

        public AgentTests()
        {
            var testBin = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            var configuration = new DirectoryInfo(testBin).Parent!.Name;
            var build = Path.GetFullPath(Path.Combine(testBin, "../../../../../001_DrabeNexDccJobAgentVMServices/bin", configuration, "net10.0"));
            foreach (var file in Directory.GetFiles(build))
                File.Copy(file, _dir.File(Path.GetFileName(file)));
            _agent = _dir.File("dccagent" + Guid.NewGuid().ToString("N").Substring(0, 7));
            File.Move(_dir.File("DrabeNex.DccJobAgent"), _agent);
        }

        /// <summary>What the agent's TCP server answers a client that sends this token first.</summary>
        private static string Reply(int port, string token)
        {
            using var client = new TcpClient("127.0.0.1", port);
            var stream = client.GetStream();
            var bytes = Encoding.UTF8.GetBytes(token + "<#end#>");
            stream.Write(bytes, 0, bytes.Length);
            stream.ReadTimeout = 10000;
            var reply = new StringBuilder();
            var buffer = new byte[256];
            while (!reply.ToString().Contains("<#end#>"))
            {
                var read = stream.Read(buffer, 0, buffer.Length);
                if (read == 0) break;
                reply.Append(Encoding.UTF8.GetString(buffer, 0, read));
            }
            return reply.ToString();
        }

        [Fact]
        public void TcpAgentAdmitsItsTokenAndRefusesAWrongOne()
        {
            var config = new VMConfig { Type = (int)InvokeType.LocalProcessAsTcpServer, Enabled = true, Name = "jobs", Provider = _agent, Token = "t-" + Guid.NewGuid().ToString("N"), IP = "127.0.0.1", Port = LoopbackPort.Free() };

            Assert.False(_container.Startup("knl", config).IsError);
            Assert.Single(_container.Clients.OfType<VMTcpClient>());
            Assert.StartsWith("Connected Successfully", Reply(config.Port, config.Token));
            Assert.StartsWith("Not authorized", Reply(config.Port, "wrong-token"));
        }

        [Fact]
        public async Task PipeAgentKeepsThePipeForEveryLine()
        {
            var config = new VMConfig { Type = (int)InvokeType.LocalProcessAsNamePiple, Enabled = true, Name = "dccpipe" + Guid.NewGuid().ToString("N"), Provider = _agent, IP = "127.0.0.1" };

            // The container's client connects without a time limit.
            Assert.False((await Task.Run(() => _container.Startup("knl", config)).WaitAsync(TimeSpan.FromSeconds(30))).IsError);
            var pipe = _container.Clients.OfType<VMNamePipleClient>().Single().Client;
            // The container's probe and then its client, each line written on the same pipe: a
            // write fails once the agent has closed it.
            foreach (var text in new[] { "first", "second", "third" })
            {
                var line = Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "\n");
                pipe.Write(line, 0, line.Length);
                pipe.Flush();
                await Task.Delay(300);
            }

            // A line that is not Base64 is passed over: when the client then leaves, the agent
            // waits for the next one (after the probe and the client, its third wait).
            var notBase64 = Encoding.UTF8.GetBytes("不是Base64\n");
            pipe.Write(notBase64, 0, notBase64.Length);
            pipe.Flush();
            pipe.Dispose();
            var waits = 0;
            for (var until = DateTime.Now.AddSeconds(10); waits < 3 && DateTime.Now < until; await Task.Delay(200))
                waits = Directory.GetFiles(Path.Combine(_dir.Path, "logs")).Sum(f => File.ReadAllText(f).Split("等待客户端连接").Length - 1);
            Assert.Equal(3, waits);
        }

        [Fact]
        public async Task JobsMadeOnTheTaskPageRunOnTheirCronThroughTheAgentTheServiceStarts()
        {
            var calls = new BlockingCollection<string>();
            using var endpoint = new LocalHttpServer(context =>
            {
                using var body = new StreamReader(context.Request.InputStream);
                calls.Add($"{context.Request.HttpMethod} {context.Request.Url!.PathAndQuery} [{body.ReadToEnd()}] {context.Request.Headers["jwt"]}");
            });
            using var service = new AdminService();
            var jobs = new[]
            {
                ("down", JobActionType.Get, "/no/such/page"),
                ("post", JobActionType.Post, endpoint.Url + "hook"),
                ("get", JobActionType.Get, endpoint.Url + "hook?a=1"),
            };
            foreach (var (name, action, url) in jobs)
            {
                ServiceReplies.Ok(await ServiceReplies.Post(service.Admin, "/Infrastructure/_TaskInfo", new Dictionary<string, string>
                {
                    ["Name"] = name, ["Group"] = "test", ["JobActionType"] = ((int)action).ToString(), ["Url"] = url,
                    ["Cron"] = "* * * * * ?", ["Parameters"] = "{\"project\":\"p 1\"}", ["Token"] = "tok-" + name, ["Status"] = "1",
                }));
            }

            // The main kernel gets the agent, with the script builder that writes the jobs for it.
            var manifestPath = Path.Combine(service.Host.Folder, "Data", "Kernels", "kernel.manifest.json");
            var manifest = JsonNode.Parse(File.ReadAllText(manifestPath))!;
            manifest[0]!["VMS"] = new JsonArray(new JsonObject
            {
                ["Type"] = 0, ["Enabled"] = true, ["Name"] = "jobs", ["Provider"] = _agent, ["Token"] = "t", ["IP"] = "127.0.0.1", ["Port"] = LoopbackPort.Free(),
                ["ScriptBuilder"] = "DrabeNex.DccService.KernelModules.Scripts.AgentJobScriptBuilder,DrabeNex.DccService",
            });
            File.WriteAllText(manifestPath, manifest.ToJsonString());
            service.Host.Restart();

            // Until each hook has been called more than once and the job on the service's own
            // address (relative URL) has failed there, once the service listens.
            var seen = new List<string>();
            var log = "";
            var until = DateTime.Now.AddSeconds(60);
            while ((seen.Count(c => c.StartsWith("POST")) < 2 || seen.Count(c => c.StartsWith("GET")) < 2 || !log.Contains("404")) && DateTime.Now < until)
            {
                Assert.True(calls.TryTake(out var call, TimeSpan.FromSeconds(30)), "the jobs' calls stopped: " + string.Join(" | ", seen));
                seen.Add(call);
                log = string.Concat(Directory.GetFiles(Path.Combine(_dir.Path, "logs")).Select(File.ReadAllText));
            }
            Assert.True(seen.Count(c => c.StartsWith("POST")) > 1 && seen.Count(c => c.StartsWith("GET")) > 1, string.Join(" | ", seen));
            Assert.All(seen, call => Assert.Contains(call, new[] { "POST /hook [project=p+1] tok-post", "GET /hook?a=1&project=p+1 [] tok-get" }));
            // The failing job is logged, and tried again on its next times.
            Assert.Contains("作业[down]调用失败:Response status code does not indicate success: 404", log);
            Assert.True(log.Split("作业[down]调用失败").Length > 2, log);
        }

        public void Dispose()
        {
            ProcessManager.Close(Path.GetFileName(_agent));
            _dir.Dispose();
        }
    }
}

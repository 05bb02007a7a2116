using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DrabeNex.Dcc.Tests.Core;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.UserProcess;
using DrabeNex.DccService.Framework.Kernel.VMManager;
using Xunit;

namespace DrabeNex.Dcc.Tests.Agent
{
    /// <summary>
    /// The service's VMContainer starts a throwaway copy of the built job agent under a unique
    /// program name (the process manager ends agents by name) and talks to it.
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

        private static string Next(BlockingCollection<string> received)
        {
            Assert.True(received.TryTake(out var text, TimeSpan.FromSeconds(10)), "no reply from the agent");
            return text;
        }

        [Fact]
        public void TcpAgentAnswersWithItsTokenAndRefusesAWrongOne()
        {
            var config = new VMConfig { Type = (int)InvokeType.LocalProcessAsTcpServer, Enabled = true, Name = "jobs", Provider = _agent, Token = "t-" + Guid.NewGuid().ToString("N"), IP = "127.0.0.1", Port = LoopbackPort.Free() };

            Assert.False(_container.Startup("knl", config).IsError);
            var client = _container.Clients.OfType<VMTcpClient>().Single();
            var received = new BlockingCollection<string>();
            client.OnMessageRecieve += (time, data) => received.Add(Encoding.UTF8.GetString(data));
            SpinWait.SpinUntil(() => client.Client?.Connection?.TcpClient?.Connected == true, 10000);
            client.SendMessage(Encoding.UTF8.GetBytes("hello"));
            Assert.Equal("hello", Next(received));

            using var intruder = new TcpClient("127.0.0.1", config.Port);
            var stream = intruder.GetStream();
            var bad = Encoding.UTF8.GetBytes("wrong-token<#end#>");
            stream.Write(bad, 0, bad.Length);
            stream.ReadTimeout = 10000;
            var reply = new StringBuilder();
            var buffer = new byte[256];
            while (!reply.ToString().Contains("<#end#>"))
            {
                var read = stream.Read(buffer, 0, buffer.Length);
                if (read == 0) break;
                reply.Append(Encoding.UTF8.GetString(buffer, 0, read));
            }
            Assert.StartsWith("Not authorized", reply.ToString());
        }

        [Fact]
        public void PipeAgentKeepsThePipeForEveryLine()
        {
            var config = new VMConfig { Type = (int)InvokeType.LocalProcessAsNamePiple, Enabled = true, Name = "dccpipe" + Guid.NewGuid().ToString("N"), Provider = _agent, IP = "127.0.0.1" };

            Assert.False(_container.Startup("knl", config).IsError);
            var client = _container.Clients.OfType<VMNamePipleClient>().Single();
            var received = new BlockingCollection<string>();
            client.OnMessageRecieve += (time, data) => received.Add(Encoding.UTF8.GetString(data));
            client.SendMessage(Encoding.UTF8.GetBytes("first"));
            Assert.Equal("first", Next(received));
            client.SendMessage(Encoding.UTF8.GetBytes("second"));
            Assert.Equal("second", Next(received));
        }

        public void Dispose()
        {
            ProcessManager.Close(Path.GetFileName(_agent));
            _dir.Dispose();
        }
    }
}

/*
 * Tests four pieces of the desktop client inside the test process: the named-pipe server passing
 * request lines to a registered module, the route of the user-state request, how UserStatePullTask
 * leaves its cool-down after a success, and the network-file dialog. EchoModule gives the pipe
 * test a module whose reply shows the arguments it was given. FreePrefix and Answer give the HTTP
 * tests a loopback listener that answers one request and records its path.
 * SELBETROEnviroment.MainConfig and AccessToken are shared statics, so each test that points them
 * at its listener restores the old values in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DrabeNex.DccApp;
using DrabeNex.DccApp.Components.WorkTasks.Impls;
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccShare;
using DrabeNex.Dcc.Tests.Core;
using Xunit;

namespace DrabeNex.Dcc.Tests.Net48.Client
{
    /// <summary>Small slips in the desktop client's own code, each tried in-process.</summary>
    public class ClientSlipTests
    {
        /// <summary>
        /// The pipe test registers it under "echo"; it ignores the token, context and handler and
        /// succeeds with its arguments joined by commas, so "a" and "b" come back as "a,b".
        /// </summary>
        private sealed class EchoModule : IModule
        {
            public string Code => "echo";

            public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
                => AjaxResult.Success(string.Join(",", args));
        }

        private static string FreePrefix()
        {
            // HttpListener rejects a prefix without the trailing slash; the tests trim the slash
            // off again where the address becomes RFServerUri.
            return $"http://127.0.0.1:{LoopbackPort.Free()}/";
        }

        /// <summary>Answers one request with the status and body given and records its path.</summary>
        private static HttpListener Answer(string prefix, int status, string body, Action<string> seenPath)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // The callback is registered only once, so only the first request gets an answer;
            // disposing the returned listener stops it.
            listener.BeginGetContext(ar =>
            {
                var context = listener.EndGetContext(ar);
                // The path is recorded before the response goes out, so it is already set when the
                // caller's request returns.
                seenPath(context.Request.Url.AbsolutePath);
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }, null);
            return listener;
        }

        [Fact]
        public void ThePipeServerRunsTheModuleOfTheFirstLineWithTheOtherLinesAndServesTheNextClient()
        {
            // _modules is a private static field, reached by reflection; setting it by key
            // replaces any module already stored as "echo".
            var modules = (Dictionary<string, IModule>)typeof(AppInitializer)
                .GetField("_modules", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            modules["echo"] = new EchoModule();
            AppInitializer.ListenPipeServer();

            // Two clients in turn: "a\nb" carries two argument lines and "c" one. The second pass
            // shows that the server accepts a new client after answering the first.
            foreach (var args in new[] { "a\nb", "c" })
            {
                using var client = new NamedPipeClientStream(".", "rufang", PipeDirection.InOut);
                client.Connect(5000);
                // UTF-8 without a byte order mark, so the first line reads exactly "echo".
                var writer = new StreamWriter(client, new UTF8Encoding(false)) { NewLine = "\n" };
                // The module code line, one line per argument, then an empty line that ends the
                // request; the first pass sends "echo\na\nb\n\n".
                writer.Write("echo\n" + args + "\n\n");
                writer.Flush();
                // Reading runs on a task, so the wait below gives up after ten seconds instead of
                // hanging if the pipe never closes.
                var reply = Task.Run(() => new StreamReader(client, Encoding.UTF8).ReadToEnd());
                Assert.True(reply.Wait(10000), "no reply");
                // The argument lines come back comma-joined inside a JSON string, so "a\nb" is
                // expected as "a,b" in quotes.
                Assert.Contains("\"" + args.Replace("\n", ",") + "\"", reply.Result);
            }
        }

        [Fact]
        public void TheUserStateIsReadFromTheServicesUserStateRoute()
        {
            var prefix = FreePrefix();
            string seen = null;
            using var server = Answer(prefix, 200, "{\"IsError\":false,\"Data\":[]}", path => seen = path);
            var config = SELBETROEnviroment.MainConfig;
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = prefix.TrimEnd('/') };
            try
            {
                // The reply's empty Data array is read as an empty List<object>; only the path the
                // request took matters here.
                new BaseModule(null).GetUserState<List<object>>(new AccessToken { UserId = "u1", JWTToken = "t1" });
            }
            finally
            {
                SELBETROEnviroment.MainConfig = config;
            }

            Assert.Equal("/OS/UserState/userstate", seen);
        }

        [Fact]
        public void AUserStatePullThatSucceedsAfterACoolDownEndsTheCoolDown()
        {
            var task = new UserStatePullTask();
            // Set writes private instance fields, which puts the task into a past failure state
            // without making it fail.
            void Set(string field, object value) => typeof(UserStatePullTask).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(task, value);
            // One failure cycle ended four minutes ago, so its three-minute cool-down is over.
            Set("_failureCycle", 1);
            Set("_lastErrorTime", DateTime.Now.AddMinutes(-4));
            var prefix = FreePrefix();
            var (config, token) = (SELBETROEnviroment.MainConfig, SELBETROEnviroment.AccessToken);
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = prefix.TrimEnd('/') };
            SELBETROEnviroment.AccessToken = new AccessToken { UserId = "u1", JWTToken = "t1" };
            try
            {
                // The listener answers only the first pull, which succeeds; leaving the using
                // block stops it before the second pull.
                using (Answer(prefix, 200, "{\"IsError\":false,\"Data\":[]}", _ => { }))
                    Assert.False(task.Do().Result.IsError);
                // Nothing listens any more: the next pull reaches for the service instead of cooling down.
                Assert.DoesNotContain("冷却", task.Do().Result.Message);
            }
            finally
            {
                SELBETROEnviroment.MainConfig = config;
                SELBETROEnviroment.AccessToken = token;
            }
        }

        [Fact]
        public void ANetworkFileIsTakenOnlyWhenItsDownloadSucceeds()
        {
            var body = Encoding.UTF8.GetBytes("网络文件");
            // The server returns the body only for a path ending in /plan.pdf and answers 404 to
            // every other path.
            using var server = new DrabeNex.Dcc.Tests.Core.LocalHttpServer(context =>
            {
                if (context.Request.Url.AbsolutePath.EndsWith("/plan.pdf")) context.Response.OutputStream.Write(body, 0, body.Length);
                else context.Response.StatusCode = 404;
                context.Response.Close();
            });
            (DialogResult, string) Download(string address)
            {
                // Opens NetFileFrm through ToolRun.Show, types the address, clicks download, and
                // returns the dialog result with the path the form stored.
                NetFileFrm window = null;
                // The dialog closes itself once the download ends: the last step only waits.
                var result = new OfficeTools.ToolRun().Show(() => window = new NetFileFrm { Name = "net" }, () =>
                {
                    OfficeTools.ToolRun.Field<Control>(window, "txtUrl").Text = address;
                    return OfficeTools.ToolRun.Click(OfficeTools.ToolRun.Field<Button>(window, "btnDownload"));
                }, () => false);
                return (result, window.DownloadFIlepath);
            }

            var (taken, path) = Download(server.Url.TrimEnd('/') + "/files/plan.pdf");
            // A successful download closes with OK and leaves the served bytes at the stored path;
            // the test deletes the file after the check.
            Assert.Equal(DialogResult.OK, taken);
            Assert.Equal(body, File.ReadAllBytes(path));
            File.Delete(path);
            // A 404 download closes with Cancel.
            Assert.Equal(DialogResult.Cancel, Download(server.Url.TrimEnd('/') + "/files/gone.pdf").Item1);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DrabeNex.Dcc.Tests.Core;
using DrabeNex.DccApp;
using DrabeNex.DccApp.Components.HttpRunner;
using DrabeNex.DccApp.Components.RecentlyFile;
using DrabeNex.DccApp.Utility;
using DrabeNex.DccApp.Views.Home;
using DrabeNex.Dcc.Tests.Net48.OfficeTools;
using DrabeNex.DccShare;
using Xunit;

namespace DrabeNex.Dcc.Tests.Net48.Client
{
    /// <summary>Parts of the desktop client that run the same on every system, tried in-process.</summary>
    public class ClientPartsTests
    {
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void TheModuleServerAnswersWithTheHandlersResultAsJsonAndReadsFormFields()
        {
            using var cts = new CancellationTokenSource();
            var prefix = $"http://127.0.0.1:{FreePort()}/";
            string seenModule = null, seenId = null, seenToken = null;
            using var server = new HttpServer(prefix, context =>
            {
                seenModule = context.Request.QueryString["module"];
                seenToken = context.Request.Headers["token"];
                seenId = new HttpListenerPostParaHelper(context.Request).GetFormData().Get("id");
                return AjaxResult.Success("done");
            }, cts.Token).Open();

            using var http = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Post, prefix + "?module=select")
            {
                Content = new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("id", "a,b") }),
            };
            request.Headers.Add("token", "t1");
            request.Headers.Add("uid", "u1");
            request.Headers.Add("Origin", "http://dcc.example");
            var response = http.SendAsync(request).Result;
            var body = response.Content.ReadAsStringAsync().Result;

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("select", seenModule);
            Assert.Equal("t1", seenToken);
            Assert.Equal("a,b", seenId);
            Assert.Contains("\"done\"", body);
            Assert.Equal("http://dcc.example", response.Headers.GetValues("Access-Control-Allow-Origin").Single());

            var preflight = new HttpRequestMessage(new HttpMethod("OPTIONS"), prefix + "?module=select");
            var answer = http.SendAsync(preflight).Result;
            Assert.Equal(HttpStatusCode.NoContent, answer.StatusCode);
            Assert.Contains("token", answer.Headers.GetValues("Access-Control-Allow-Headers").Single());
            cts.Cancel();
        }

        [Fact]
        public void AServerAddressBecomesFolderNames()
        {
            Assert.Equal(new[] { "10.0.0.5", "5000", "dcc" }, "http://10.0.0.5:5000/dcc".UrlToDirectories().ToArray());
            Assert.Equal(new[] { "dcc.example" }, "http://dcc.example".UrlToDirectories().ToArray());
            Assert.Equal(Path.Combine("127.0.0.1", "5169"), "127.0.0.1:5169".UrlToDirectory());
            Assert.Equal("", "".UrlToDirectory());
        }

        [Fact]
        public void AReloadAddressGetsOneFreshTick()
        {
            var once = "http://dcc.example/Home/Index?a=1#top".AppendTick();
            var twice = once.AppendTick();
            Assert.Matches(@"^http://dcc\.example/Home/Index\?a=1&_t=\d+#top$", once);
            Assert.Matches(@"^http://dcc\.example/Home/Index\?a=1&_t=\d+#top$", twice);
            Assert.True("http://x/projectFile.html?id=1".RegexMatch("projectFile\\.html"));
            Assert.False("http://x/projectFileFlow.html".RegexMatch("projectFile\\.html$"));
        }

        [Fact]
        public void RecentFilesAreKeptPerServerNewestFirst()
        {
            using var dir = new TestDirectory();
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = "http://one" };
            var manager = new RecentlyFileManager(dir.File("recent.dat"));
            manager.TryAddOrUpdate(new WorkProjectFileServerInfo { ID = "f1", Title = "a", Ext = ".pdf", ProjectName = "P", LocalFileName = "/w/a.pdf" });
            Thread.Sleep(20);
            manager.TryAddOrUpdate(new WorkProjectFileServerInfo { ID = "f2", Title = "b", Ext = ".dwg" });
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = "http://two" };
            Assert.Empty(manager.Files);

            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = "http://one" };
            var reloaded = new RecentlyFileManager(dir.File("recent.dat")).GetCurrentRecentilyFiles();
            Assert.Equal(new[] { "f2", "f1" }, reloaded.Select(f => f.WorkFileId).ToArray());
            Assert.Equal("/w/a.pdf", reloaded[1].LocalFileName);

            manager.TryRemove("f2");
            manager.Save();
            Assert.Equal(new[] { "f1" }, new RecentlyFileManager(dir.File("recent.dat")).GetCurrentRecentilyFiles().Select(f => f.WorkFileId).ToArray());
        }

        [Fact]
        public void WithoutTheWebView2RuntimeAViewShowsANoticeAndRefreshDoesNothing()
        {
            // Made on the tests' one UI thread (Mono resumes async handlers only on the first thread
            // that made a control) and not shown: the WebView2 control paints through user32
            // (BeginPaint), which Mono lacks.
            WebViewApp view = null;
            var installed = true;
            var result = new ToolRun().Show(() =>
            {
                view = new WebViewApp { Name = "dcc", Title = "简技文控", Dock = DockStyle.Fill };
                return new Form { Name = "host" };
            }, () =>
            {
                installed = view.IsWebView2Installed();
                view.OpenWeb("http://dcc.example/Home/AppIndex");
                view.RefreshApp();
                view.Reload();
                view.Logout();
                return true;
            });

            Assert.False(installed);
            Assert.Contains(view.Controls.Cast<Control>(), c => c.Text == "请安装 WebView2 组件");
        }

        [Fact]
        public void MimeTypesFollowTheExtension()
        {
            Assert.Equal("application/pdf", MimeTypeHelper.GetMimeType(".PDF"));
            Assert.Equal("application/vnd.openxmlformats-officedocument.wordprocessingml.document", MimeTypeHelper.GetMimeType("docx"));
            Assert.Equal("application/octet-stream", MimeTypeHelper.GetMimeType(".xyz"));
        }
    }
}

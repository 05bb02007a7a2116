/*
 * Runs parts of the desktop client in-process under xUnit: a module HTTP server, the per-server
 * recent-file list, a WebView view with no WebView2 runtime, the settings pages, the local
 * project-file storage, the log window and the start-up update check. Most tests share
 * process-wide state through the static SELBETROEnviroment properties. Those that change them keep
 * the old values and put them back in a finally block, so later tests see the usual configuration.
 * UI tests go through ToolRun.Show, which takes a form factory and then a series of steps
 * returning bool. The caller reads what those steps captured after Show returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DrabeNex.Dcc.Tests.Core;
using DrabeNex.DccApp;
using DrabeNex.DccApp.Components.HttpRunner;
using DrabeNex.DccApp.Components.RecentlyFile;
using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
using DrabeNex.DccApp.Core.WorkDirectoryMonitor;
using DrabeNex.DccApp.Modules;
using DrabeNex.DccApp.Utility;
using DrabeNex.DccApp.Views;
using DrabeNex.DccApp.Views.Home;
using DrabeNex.DccApp.Views.Settings;
using DrabeNex.Dcc.Tests.Net48.OfficeTools;
using DrabeNex.DccShare;
using Xunit;

namespace DrabeNex.Dcc.Tests.Net48.Client
{
    /// <summary>Parts of the desktop client that run the same on every system, tried in-process.</summary>
    public class ClientPartsTests
    {
        [Fact]
        public void TheModuleServerAnswersWithTheHandlersResultAsJsonAndReadsFormFields()
        {
            // The token is handed to the server and cancelled as the test's last step, before the
            // using blocks dispose the server.
            using var cts = new CancellationTokenSource();
            var prefix = $"http://127.0.0.1:{LoopbackPort.Free()}/";
            // The handler writes these on the server's side. They are read only after the response
            // .Result has returned, so the handler has run by then.
            string seenModule = null, seenId = null, seenToken = null;
            using var server = new HttpServer(prefix, context =>
            {
                seenModule = context.Request.QueryString["module"];
                seenToken = context.Request.Headers["token"];
                seenId = new HttpListenerPostParaHelper(context.Request).GetFormData().Get("id");
                return AjaxResult.Success("done");
            }, cts.Token).Open();

            using var http = new HttpClient();
            // FormUrlEncodedContent percent-encodes the comma, so getting "a,b" back checks that
            // the server's form reader decodes the body.
            var request = new HttpRequestMessage(HttpMethod.Post, prefix + "?module=select")
            {
                Content = new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("id", "a,b") }),
            };
            request.Headers.Add("token", "t1");
            request.Headers.Add("uid", "u1");
            // Only Origin is checked in the reply, at 521: the server is expected to echo it back
            // in Access-Control-Allow-Origin. The uid header is sent but not asserted.
            request.Headers.Add("Origin", "http://dcc.example");
            var response = http.SendAsync(request).Result;
            var body = response.Content.ReadAsStringAsync().Result;

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("select", seenModule);
            Assert.Equal("t1", seenToken);
            Assert.Equal("a,b", seenId);
            // AjaxResult.Success("done") comes back serialized, so the payload appears as a quoted
            // JSON string.
            Assert.Contains("\"done\"", body);
            Assert.Equal("http://dcc.example", response.Headers.GetValues("Access-Control-Allow-Origin").Single());

            // A CORS preflight: it must get 204 No Content, and the allowed headers must include
            // token so cross-origin calls carrying that header can pass.
            var preflight = new HttpRequestMessage(new HttpMethod("OPTIONS"), prefix + "?module=select");
            var answer = http.SendAsync(preflight).Result;
            Assert.Equal(HttpStatusCode.NoContent, answer.StatusCode);
            Assert.Contains("token", answer.Headers.GetValues("Access-Control-Allow-Headers").Single());
            cts.Cancel();
        }

        [Fact]
        public void RecentFilesAreKeptPerServerNewestFirst()
        {
            using var dir = new TestDirectory();
            // RFServerUri selects which server's list is current. The same file holds lists for
            // several servers.
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = "http://one" };
            var manager = new RecentlyFileManager(dir.File("recent.dat"));
            manager.TryAddOrUpdate(new WorkProjectFileServerInfo { ID = "f1", Title = "a", Ext = ".pdf", ProjectName = "P", LocalFileName = "/w/a.pdf" });
            // The pause makes f2 clearly later than f1, so "newest first" has a definite order.
            Thread.Sleep(20);
            manager.TryAddOrUpdate(new WorkProjectFileServerInfo { ID = "f2", Title = "b", Ext = ".dwg" });
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = "http://two" };
            Assert.Empty(manager.Files);

            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = "http://one" };
            // A fresh manager over the same file, back on server one, reads f2 then f1. Index 1 is
            // therefore f1, which kept its LocalFileName; ID comes back as WorkFileId.
            var reloaded = new RecentlyFileManager(dir.File("recent.dat")).GetCurrentRecentilyFiles();
            Assert.Equal(new[] { "f2", "f1" }, reloaded.Select(f => f.WorkFileId).ToArray());
            Assert.Equal("/w/a.pdf", reloaded[1].LocalFileName);

            manager.TryRemove("f2");
            // After Save, a new manager reading the file sees only f1.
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
            // It starts true, so the later Assert.False shows that IsWebView2Installed actually
            // ran and returned false.
            var installed = true;
            var result = new ToolRun().Show(() =>
            {
                view = new WebViewApp { Name = "dcc", Title = "简技文控", Dock = DockStyle.Fill };
                return new Form { Name = "host" };
            }, () =>
            {
                // Each call is made with no runtime present; any of them throwing would fail the
                // step. The test then checks that the notice control was added.
                installed = view.IsWebView2Installed();
                view.OpenWeb("http://dcc.example/Home/AppIndex");
                view.RefreshApp();
                view.Reload();
                view.Logout();
                return true;
            });

            Assert.False(installed);
            // The notice is a child control whose text asks the user to install the WebView2
            // component.
            Assert.Contains(view.Controls.Cast<Control>(), c => c.Text == "请安装 WebView2 组件");
        }

        [Fact]
        public void TheSettingsPagesSaveWhatTheyShowAndTheConfigReadsItBack()
        {
            using var main = new ToolRun.DataFile("Data", "main.manifest.json");
            using var user = new ToolRun.DataFile("Data", "user", "user.manifest.json");
            using var history = new ToolRun.DataFile("Data", "history", "homepage.json");
            var config = SELBETROEnviroment.MainConfig;
            // The global config is replaced for the test and restored in finally, since MainConfig
            // is static and shared by other tests.
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = "http://127.0.0.1:5000" };
            try
            {
                SettingFrm settings = null;
                TabControl tabs = null;
                // A page's controls are made when its tab is first shown, as a user opens it.
                T Page<T>(int index) where T : UserControl => tabs.TabPages[index].Controls.OfType<T>().Single();
                new ToolRun().Show(() => settings = new SettingFrm { Name = "settings" }, () =>
                {
                    tabs = settings.Controls.OfType<TabControl>().Single();
                    var start = Page<CTLStart>(0);
                    ToolRun.Field<ComboBox>(start, "cbbHomepage").Text = "http://home.example";
                    ToolRun.Field<CheckBox>(start, "cckAppStart").Checked = true;
                    // Index 0 is what FileOpenTaskType is expected to hold at 616.
                    ToolRun.Field<ComboBox>(start, "cbbFileTaskType").SelectedIndex = 0;
                    // A click is posted: the page stays shown until it has run.
                    return ToolRun.Click(ToolRun.Field<Button>(start, "btnSave"));
                }, () =>
                {
                    tabs.SelectedIndex = 1;
                    // No save button is clicked on this page, yet CreateNoWindow is still expected
                    // to be true at 617.
                    ToolRun.Field<CheckBox>(Page<CTLServerWindow>(1), "ccbWindow").Checked = true;
                    return true;
                }, () =>
                {
                    tabs.SelectedIndex = 3;
                    var speech = Page<CTLSpeeker>(3);
                    ToolRun.Field<CheckBox>(speech, "cckVoice").Checked = true;
                    // Provider index 2 is expected to be stored as SpeechType 3 (618), so the
                    // stored type is not the raw combo index.
                    ToolRun.Field<ComboBox>(speech, "cbbProvider").SelectedIndex = 2;
                    return ToolRun.Click(ToolRun.Field<Button>(speech, "btnSave"));
                });

                // Reading the saved config back through ConfigHelper, not
                // SELBETROEnviroment.MainConfig, checks what was written rather than what is in
                // memory.
                var saved = DrabeNex.DccCore.Utility.ConfigHelper.LoadConfig<MainConfig>("main");
                Assert.Equal(("http://home.example", true, 0), (saved.Homepage, saved.AutoOpen, saved.FileOpenTaskType));
                Assert.True(saved.CreateNoWindow);
                Assert.Equal((true, 3), (saved.SpeechEnabled, saved.SpeechType));
                // The homepage typed on the start page must be at the top of the combo box's saved
                // history.
                var homepages = new ComboBoxHistory("homepage");
                homepages.Load();
                Assert.Equal("http://home.example", homepages.History.First());
            }
            finally
            {
                SELBETROEnviroment.MainConfig = config;
            }
        }

        [Fact]
        public void TheLocalStorageNeedsASessionAndAServerAndSkipsNewOrUnchangedFiles()
        {
            // All four statics changed below are kept here and restored in finally.
            var config = SELBETROEnviroment.MainConfig;
            var token = SELBETROEnviroment.AccessToken;
            var os = SELBETROEnviroment.CurrentOS;
            var apps = SELBETROEnviroment.AppConfigSection;
            using var work = new TestDirectory();
            using var mappings = new ToolRun.DataFile("Data", "mapping.dat");
            var host = "http://127.0.0.1:" + LoopbackPort.Free();
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = host };
            // DCWorkDir for the "dcc" app points at the temporary directory, which becomes the
            // root of the local path checked at 653.
            SELBETROEnviroment.AppConfigSection = new System.Collections.Generic.Dictionary<string, AppEnviroment> { ["dcc"] = new AppEnviroment { ["DCWorkDir"] = work.Path } };
            try
            {
                var file = new WorkProjectFileServerInfo { ID = "f1", Title = "桥墩图", Ext = ".txt", SavePath = "图纸/0.01.txt" };
                SELBETROEnviroment.AccessToken = null;
                // With no access token, Pull stops at once with the "please log in first" message;
                // the null handler arguments are never reached.
                Assert.Equal("请先登录", new LocalProjectFileStorage(new UIRequestHandler(null)).Pull(file, null, null).Result.Message);
                SELBETROEnviroment.AccessToken = new AccessToken("u1", "jwt");
                // A token but no CurrentOS makes Push stop with the "please choose a server first"
                // message.
                Assert.Equal("请先选择服务器", new LocalProjectFileStorage(new UIRequestHandler(null)).Push(file, null, null).Result.Message);

                SELBETROEnviroment.CurrentOS = new OSInfo { Host = host, Name = "文控" };
                // The mapping made here is keyed by host and removed in finally, so the shared
                // mapping list does not keep it.
                AppInitializer.CreateMapping();
                var storage = new LocalProjectFileStorage(new UIRequestHandler(null));
                var local = new FileInfo(storage.GetLocalFileName(file));
                // Worked path: work.Path, then host.UrlToDirectory(), then the SavePath
                // "图纸/0.01.txt" split into the folder 图纸 and the file 0.01.txt.
                Assert.Equal(Path.Combine(work.Path, host.UrlToDirectory(), "图纸", "0.01.txt"), local.FullName);
                Directory.CreateDirectory(local.DirectoryName);
                File.WriteAllText(local.FullName, "本地");
                // f2's SavePath has no file on disk, so Push reports the file as not downloaded
                // locally.
                Assert.Equal("文件未下载到本地！", storage.Push(new WorkProjectFileServerInfo { ID = "f2", SavePath = "图纸/none.txt" }, null, null).Result.Message);

                // Neither call reaches the server (nothing listens at host): both stop on the metadata.
                local.SetCustomProperty(file);
                // IsNew "1" makes Pull stop because the file is new. IsNew "0", with metadata
                // taken from the same file object, makes Push stop because nothing changed.
                local.SetCustomProperty("IsNew", "1");
                Assert.Contains("是新增文件，无需下载", storage.Pull(file, null, null).Result.Message);
                local.SetCustomProperty("IsNew", "0");
                Assert.Contains("未发生变更，无需提交", storage.Push(file, null, null).Result.Message);
            }
            finally
            {
                // WorkFileMappingMonitorManager.Instance is shared, so the mapping CreateMapping
                // added for this host is taken out again.
                WorkFileMappingMonitorManager.Instance.Mappings.RemoveAll(m => m.MimedexOS.Host == host);
                SELBETROEnviroment.MainConfig = config;
                SELBETROEnviroment.AccessToken = token;
                SELBETROEnviroment.CurrentOS = os;
                SELBETROEnviroment.AppConfigSection = apps;
            }
        }

        [Fact]
        public void TheLogWindowShowsTheNewestLogWithWhatWasJustLogged()
        {
            // The GUID makes the marker unique to this run, so finding it proves the window shows
            // the newest log.
            var mark = "日志标记" + Guid.NewGuid().ToString("N");
            DrabeNex.DccCore.Logs.LogHelper.Info(mark);
            LogFrm window = null;
            string shown = null;
            new ToolRun().Show(() => window = new LogFrm { Name = "log" }, () =>
            {
                shown = window.Controls.OfType<TextBox>().Single().Text;
                return true;
            });
            Assert.Contains(mark, shown);
        }

        [Fact]
        public void AtTheStartANewerVersionIsOfferedAndTheUpdaterStartedWhenTheUserAgrees()
        {
            // The handler closes over this variable, so assigning it at 713 changes the version
            // the next request sees.
            var newest = "1.0.0.0";
            string asked = null;
            using var site = new LocalHttpServer(c =>
            {
                asked = c.Request.Url.AbsolutePath;
                var body = Encoding.UTF8.GetBytes("{\"Code\":200,\"Body\":[{\"Name\":\"client\",\"Version\":\"" + newest + "\"}]}");
                c.Response.OutputStream.Write(body, 0, body.Length);
            });
            using var settings = new ToolRun.DataFile("appsettings.json");
            using var updater = new ToolRun.DataFile(AutoUpdater.UpdaterExeName);
            using var dir = new TestDirectory();
            // appsettings.json points AutoUpdate.ServerUrl at the local site, so the update check
            // goes there.
            File.WriteAllText(settings.Path, "{ \"AutoUpdate\": { \"ServerUrl\": \"" + site.Url + "\" } }");
            // The updater beside the client records what it was started with.
            File.WriteAllText(updater.Path, "#!/bin/sh\nprintf '%s' \"$@\" > '" + dir.File("started") + "'\n");
            // The shell script needs the execute bit to be started as the updater; the shebang
            // line makes /bin/sh run it.
            using (var chmod = System.Diagnostics.Process.Start("chmod", "+x \"" + updater.Path + "\"")) chmod.WaitForExit();

            // Not newer than this build: no question, no update.
            Assert.False(AppInitializer.UpdateNeeded());
            Assert.Equal("/Upgrade/Verification", asked);

            newest = "99.0.0.0";
            var run = new ToolRun();
            System.Threading.Tasks.Task<bool> check = null;
            // The second step starts the check on the thread pool, so the form stays live for the
            // question it raises. The third step keeps going until the check has finished and the
            // script has written its file.
            run.Show(() => new Form { Name = "start" },
                () => (check = System.Threading.Tasks.Task.Run(() => AppInitializer.UpdateNeeded())) != null,
                () => check.IsCompleted && File.Exists(dir.File("started")));
            Assert.True(check.Result);
            // Exactly one message was shown: the question asking whether to update now.
            Assert.Contains("发现新版本，是否立即更新？", run.Messages.Single());
            // printf '%s' joins all arguments with no separator, so the file matches the client's
            // own app-domain name only if that is what the updater was given.
            Assert.Equal(AppDomain.CurrentDomain.FriendlyName, File.ReadAllText(dir.File("started")));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using DrabeNex.Dcc.Tests.Core;
using DrabeNex.Dcc.Tests.Service;
using DrabeNex.DccApp;
using DrabeNex.DccApp.Components.ServerManage;
using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
using DrabeNex.DccApp.Core.WorkDirectoryMonitor;
using DrabeNex.DccApp.Modules;
using DrabeNex.DccApp.Components.RecentlyFile;
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccCore.Utility;
using DrabeNex.Dcc.Tests.Net48.OfficeTools;
using DrabeNex.DccShare;
using Xunit;

namespace DrabeNex.Dcc.Tests.Net48.Client
{
    /// <summary>The service (005, its net10.0 build) signed in over HTTP as the seeded admin.</summary>
    public sealed class ClientServiceHost : IDisposable
    {
        private readonly ServiceHost _host = new ServiceHost();

        public ClientServiceHost()
        {
            Address = _host.BaseAddress.ToString().TrimEnd('/');
            var cookies = new CookieContainer();
            using var client = _host.CreateClient(cookies);
            client.PostAsync("/Home/SubmitLogin", new FormUrlEncodedContent(new Dictionary<string, string> { ["user"] = "admin", ["pwd"] = "123456" }))
                .GetAwaiter().GetResult();
            var sent = cookies.GetCookies(_host.BaseAddress);
            Uid = sent["uid"]?.Value;
            Jwt = sent["jwt"]?.Value;
        }

        public string Address { get; }

        public string Uid { get; }

        public string Jwt { get; }

        /// <summary>The service's folder, for its file settings.</summary>
        public string Folder => _host.Folder;

        /// <summary>POST /OS/Query?knl=ProjectAdmin&amp;ma=Admin.{ma} as the admin; returns Data.</summary>
        public JsonElement Query(string ma, object body = null)
        {
            using var http = new HttpClient();
            var content = new StringContent(JsonSerializer.Serialize(body ?? new { }), Encoding.UTF8, "application/json");
            content.Headers.Add("uid", Uid);
            content.Headers.Add("jwt", Jwt);
            var text = http.PostAsync($"{Address}/OS/Query?knl=ProjectAdmin&ma=Admin.{ma}", content).Result.Content.ReadAsStringAsync().Result;
            var json = JsonDocument.Parse(text).RootElement;
            Assert.False(json.GetProperty("IsError").GetBoolean(), text);
            return json.GetProperty("Data").Clone();
        }

        /// <summary>The file's current copy as the service streams it.</summary>
        public string Download(string id)
        {
            using var http = new HttpClient();
            var content = new StringContent(JsonSerializer.Serialize(new { id, down = true }), Encoding.UTF8, "application/json");
            content.Headers.Add("uid", Uid);
            content.Headers.Add("jwt", Jwt);
            return http.PostAsync($"{Address}/OS/QueryDownload?knl=ProjectAdmin&ma=Admin.WorkProjectFile/FileCheckDownload", content).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>A text file uploaded as the page does it (/Upload/UploadChunk, then WorkProjectFileUpload); returns its id.</summary>
        public string NewFile(string catalogId, string title, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            string md5;
            using (var hash = System.Security.Cryptography.MD5.Create()) md5 = string.Concat(hash.ComputeHash(bytes).Select(b => b.ToString("x2")));
            using var http = new HttpClient();
            var form = new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", title + ".txt" }, { new StringContent("f1"), "id" }, { new StringContent(md5), "f1md5" } };
            form.Headers.Add("uid", Uid);
            form.Headers.Add("jwt", Jwt);
            var upload = JsonDocument.Parse(http.PostAsync(Address + "/Upload/UploadChunk", form).Result.Content.ReadAsStringAsync().Result).RootElement.GetProperty("Data");
            var files = JsonSerializer.Serialize(new[] { new { CatID = catalogId, Title = title, Ext = ".txt", CheckMD5 = md5, MimeType = "text/plain", AuthType = 0, Length = bytes.Length, SavePath = upload.GetProperty("savePath").GetString() } });
            return Query("WorkProjectFile/WorkProjectFileUpload", new { Category = catalogId, AuthType = 0, Files = files }).EnumerateArray().Single().GetString();
        }

        public void Dispose() => _host.Dispose();
    }

    /// <summary>The desktop client's own calls against a running service.</summary>
    public class ClientServiceTests : IClassFixture<ClientServiceHost>
    {
        private readonly ClientServiceHost _service;

        public ClientServiceTests(ClientServiceHost service)
        {
            _service = service;
            Assert.False(string.IsNullOrEmpty(service.Jwt), "no jwt from the sign-in");
        }

        [Fact]
        public void TheServerCheckFillsTheCurrentOSFromTheService()
        {
            // SetCurrentOS saves the main and user configs and the server history: all are put back.
            using var main = new ToolRun.DataFile("Data", "main.manifest.json");
            using var user = new ToolRun.DataFile("Data", "user", "user.manifest.json");
            using var history = new ToolRun.DataFile("Data", "os.dat");
            var config = SELBETROEnviroment.MainConfig;
            var os = SELBETROEnviroment.CurrentOS;
            var userServer = DrabeNex.DccCore.Config.UserConfig.Instance.RFServerUri;
            SELBETROEnviroment.MainConfig = new MainConfig();
            SELBETROEnviroment.CurrentOS = null;
            try
            {
                Assert.True(AppInitializer.SetCurrentOS(_service.Address));
                Assert.Equal(_service.Address, SELBETROEnviroment.CurrentOS.Host);
                Assert.Equal(_service.Address, SELBETROEnviroment.MainConfig.RFServerUri);
                Assert.Equal(_service.Address, DrabeNex.DccCore.Config.UserConfig.Instance.RFServerUri);
                Assert.False(AppInitializer.SetCurrentOS("http://127.0.0.1:" + LoopbackPort.Free()));
            }
            finally
            {
                SELBETROEnviroment.MainConfig = config;
                SELBETROEnviroment.CurrentOS = os;
                DrabeNex.DccCore.Config.UserConfig.Instance.RFServerUri = userServer;
            }
        }

        [Fact]
        public void TheCurrentSessionComesBackOnlyForASignedInToken()
        {
            var config = SELBETROEnviroment.MainConfig;
            var token = SELBETROEnviroment.AccessToken;
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = _service.Address };
            try
            {
                SELBETROEnviroment.AccessToken = new AccessToken(_service.Uid, _service.Jwt);
                var session = ServerSearcher.Instance.GetCurrentSession();
                Assert.False(session.IsError, session.Message);
                Assert.Equal(_service.Uid, session.Data.UserId);

                SELBETROEnviroment.AccessToken = new AccessToken(_service.Uid, "not-a-token");
                var refused = ServerSearcher.Instance.GetCurrentSession();
                Assert.True(refused.IsError || refused.Data == null);
            }
            finally
            {
                SELBETROEnviroment.MainConfig = config;
                SELBETROEnviroment.AccessToken = token;
            }
        }

        [Fact]
        public void TheModuleServerTakesTheTokenOfARequestAndRefusesOneWithout()
        {
            var modules = (Dictionary<string, IModule>)typeof(AppInitializer)
                .GetField("_modules", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // No form here: a control made on this thread would take the UI thread Mono resumes on.
            if (!modules.ContainsKey("listtool")) AppInitializer.InitModules(null);
            var config = SELBETROEnviroment.MainConfig;
            var token = SELBETROEnviroment.AccessToken;
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = _service.Address, LocalModuleServicePort = LoopbackPort.Free() };
            SELBETROEnviroment.AccessToken = null;
            try
            {
                using var server = AppInitializer.StartModuleServer().Open();
                var prefix = $"http://127.0.0.1:{SELBETROEnviroment.MainConfig.LocalModuleServicePort}/?module=listtool";
                using var http = new HttpClient();

                var bare = http.GetAsync(prefix).Result.Content.ReadAsStringAsync().Result.ToObject<AjaxResult>();
                Assert.True(bare.IsError);
                Assert.Equal("请先在浏览器内登录", bare.Message);
                Assert.Null(SELBETROEnviroment.AccessToken);

                var request = new HttpRequestMessage(HttpMethod.Get, prefix);
                request.Headers.Add("token", _service.Jwt);
                request.Headers.Add("uid", _service.Uid);
                var answer = http.SendAsync(request).Result.Content.ReadAsStringAsync().Result.ToObject<AjaxResult>();
                Assert.False(answer.IsError, answer.Message);
                Assert.Equal(_service.Uid, SELBETROEnviroment.AccessToken.UserId);
                Assert.Equal(_service.Jwt, SELBETROEnviroment.AccessToken.JWTToken);
                // The token the page handed over is good for the client's own calls to the service.
                Assert.False(ServerSearcher.Instance.GetCurrentSession().IsError);
            }
            finally
            {
                SELBETROEnviroment.MainConfig = config;
                SELBETROEnviroment.AccessToken = token;
            }
        }

        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>The file settings, a project with the admin as its manager and a catalog "图纸" under its root.</summary>
        private (string ProjectId, string Name, string CatalogId) NewCatalog()
        {
            string IdOf(JsonElement items, string name) => items.EnumerateArray().First(i => i.GetProperty("Name").GetString().StartsWith(name)).GetProperty("ID").GetString();
            var files = Path.Combine(_service.Folder, "dcc");
            _service.Query("WorkProjectFile/WorkProjectFileSettingSave", new { TempDir = Path.Combine(files, "temp"), StorageDir = Path.Combine(files, "storage"), PlaceonPath = Path.Combine(files, "back"), Encryption = 1, Version = 1 });
            var typeName = Unique("类型");
            var groupName = Unique("组");
            var name = Unique("项目");
            _service.Query("WorkProject/WorkProjectTypeSave", new { Name = typeName, Tag = "DC", Sort = 1 });
            _service.Query("WorkProject/WorkProjectGroupSave", new { Name = groupName, Sort = 1 });
            _service.Query("WorkProject/WorkProjectSave", new
            {
                Name = name, WorkProjectType = IdOf(_service.Query("WorkProject/WorkProjectTypeSelect"), typeName),
                WorkProjectGroup = IdOf(_service.Query("WorkProject/WorkProjectGroupSelect"), groupName),
                Year = 2025, Status = 2, IsCheck = false, IsAudit = false, Manager = _service.Uid, Members = _service.Uid
            });
            var projectId = _service.Query("WorkProject/WorkProjectIndex", new { kw = name }).GetProperty("Results").EnumerateArray().Single().GetProperty("ID").GetString();
            var root = _service.Query("WorkProjectFile/CatalogIndex", new { projectID = projectId }).EnumerateArray().Single().GetProperty("ID").GetString();
            return (projectId, name, _service.Query("WorkProjectFile/WorkProjectFileCategorySave", new { Name = "图纸", ProjectID = projectId, ParentID = root }).GetProperty("ID").GetString());
        }

        /// <summary>
        /// The client as its start leaves it for this service: the main config, the "dcc" work folder,
        /// the current server and its folder mapping; all put back on Dispose.
        /// </summary>
        private sealed class ClientSetup : IDisposable
        {
            private readonly MainConfig _config = SELBETROEnviroment.MainConfig;
            private readonly AccessToken _token = SELBETROEnviroment.AccessToken;
            private readonly OSInfo _os = SELBETROEnviroment.CurrentOS;
            private readonly Dictionary<string, AppEnviroment> _apps = SELBETROEnviroment.AppConfigSection;
            private readonly ToolRun.DataFile _mappings = new ToolRun.DataFile("Data", "mapping.dat");

            public ClientSetup(ClientServiceHost service, MainConfig config)
            {
                config.RFServerUri = service.Address;
                config.LocalModuleServicePort = LoopbackPort.Free();
                SELBETROEnviroment.MainConfig = config;
                SELBETROEnviroment.AppConfigSection = new Dictionary<string, AppEnviroment> { ["dcc"] = new AppEnviroment { ["DCWorkDir"] = Work.Path } };
                SELBETROEnviroment.CurrentOS = ServerSearcher.Instance.CheckOS(service.Address).Data;
                AppInitializer.CreateMapping();
            }

            public TestDirectory Work { get; } = new TestDirectory();

            public void Dispose()
            {
                WorkFileMappingMonitorManager.Instance.Mappings.RemoveAll(m => m.MimedexOS.Host == SELBETROEnviroment.CurrentOS?.Host);
                SELBETROEnviroment.MainConfig = _config;
                SELBETROEnviroment.AccessToken = _token;
                SELBETROEnviroment.CurrentOS = _os;
                SELBETROEnviroment.AppConfigSection = _apps;
                DrabeNex.DccCore.TemporaryData.Instance.SelectedMap.Reset();
                _mappings.Dispose();
                Work.Dispose();
            }
        }

        [Fact]
        public void AFolderAndAFileAddedToTheSelectedCatalogReachTheServiceAndTheFileIsPulledChangedAndPushed()
        {
            var (projectId, name, catalogId) = NewCatalog();
            var modules = (Dictionary<string, IModule>)typeof(AppInitializer)
                .GetField("_modules", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            using var client = new ClientSetup(_service, new MainConfig());
            var selected = DrabeNex.DccCore.TemporaryData.Instance.SelectedMap;
            var title = Unique("桥墩图");
            var source = client.Work.File(title + ".txt");
            File.WriteAllText(source, "第一版");
            using var server = AppInitializer.StartModuleServer().Open();
            void Selected(string query)
            {
                var answer = Module(query).Result;
                Assert.False(answer.ToObject<AjaxResult>().IsError, answer);
            }
            var storage = new LocalProjectFileStorage(new UIRequestHandler(null));
            string serverId = null, pulled = null;
            Task chain = null;
            // The select module runs on the main form's thread: the form is the one the
            // modules are registered with, shown on the tests' UI thread; the storage calls
            // run beside it, as the toolbar's handlers await them.
            new ToolRun().Show(() =>
            {
                var form = new Form { Name = "main" };
                modules.Clear();
                AppInitializer.InitModules(form);
                return form;
            }, () =>
            {
                chain = Task.Run(async () =>
                {
                    Selected("select&type=1&pageId=p1&id=" + catalogId);
                    Assert.Equal(("图纸", name), (selected.ProjectFileCatalog.Name, selected.ProjectInfo.Name));

                    Directory.CreateDirectory(client.Work.File("分册"));
                    var folder = await storage.AddDirectory(client.Work.File("分册"));
                    Assert.False(folder.IsError, folder.Message);
                    Assert.Equal(("分册", catalogId), (folder.Data.Name, folder.Data.ParentID));

                    var added = await storage.AddLocalFile(source, new NewFileDto { AuthType = 1 });
                    Assert.False(added.IsError, added.Message);
                    serverId = _service.Query("WorkProjectFile/WorkProjectFileIndex", new { kw = title, catType = 1, projectId, cat = catalogId })
                        .GetProperty("Results").EnumerateArray().Single().GetProperty("ID").GetString();

                    Selected($"select&type=2&pageId=p1&id={serverId}");
                    var file = selected.Files.Single();
                    var pull = await storage.Pull(file, null, null);
                    Assert.False(pull.IsError, pull.Message);
                    pulled = file.LocalFileName;
                    Assert.Equal("第一版", File.ReadAllText(pulled));

                    File.WriteAllText(pulled, "第二版");
                    var push = await storage.Push(file, null, null);
                    Assert.False(push.IsError, push.Message);
                });
                return true;
            }, () => chain.IsCompleted);

            chain.GetAwaiter().GetResult();
            // The service serves the pushed copy, and the local copy was pulled again.
            Assert.Equal("第二版", _service.Download(serverId));
            Assert.Equal("第二版", File.ReadAllText(pulled));
        }

        /// <summary>A module request as the page sends it (GET, query only), with the signed-in user's token.</summary>
        private Task<string> Module(string query) => Task.Run(() =>
        {
            using var http = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Get, $"http://127.0.0.1:{SELBETROEnviroment.MainConfig.LocalModuleServicePort}/?module=" + query);
            request.Headers.Add("token", _service.Jwt);
            request.Headers.Add("uid", _service.Uid);
            return http.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        });

        /// <summary>The main window as its Load joins it (the modules registered with it), not shown.</summary>
        private static AntMainFrm MainWindow()
        {
            var modules = (Dictionary<string, IModule>)typeof(AppInitializer)
                .GetField("_modules", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var main = new AntMainFrm();
            // Its handle made, as showing it does: the modules invoke on it.
            GC.KeepAlive(main.Handle);
            modules.Clear();
            AppInitializer.InitModules(main);
            return main;
        }

        [Fact]
        public void FilesPreviewedOrModifiedFromThePageAreDownloadedOpenedReadOnlyOrWritableAndListedAsRecent()
        {
            var (_, _, catalogId) = NewCatalog();
            var (previewTitle, modifyTitle) = (Unique("说明"), Unique("计算书"));
            var (previewId, modifyId) = (_service.NewFile(catalogId, previewTitle, "预览"), _service.NewFile(catalogId, modifyTitle, "修改"));
            using var recent = new ToolRun.DataFile("Data", "recent.dat");
            using var client = new ClientSetup(_service, new MainConfig { FileOpenTaskType = 1 });
            // The program set for .txt copies the file it opens (keeping both of two same-named
            // files), so the test sees what it was given.
            var opened = client.Work.File("opened");
            Directory.CreateDirectory(opened);
            SELBETROEnviroment.MainConfig.FileAssociationSettings = new List<FileAssociationSetting>
            {
                new FileAssociationSetting { Name = "复制", Ext = ".txt", ExecutePath = "/bin/cp", Arguments = "--backup=numbered {0} " + opened + "/" }
            };
            var mainForm = AppInitializer.MainForm;
            using var server = AppInitializer.StartModuleServer().Open();
            AntMainFrm main = null;
            Task<string> preview = null, modify = null;
            try
            {
                new ToolRun().Show(() =>
                {
                    main = MainWindow();
                    return new Form { Name = "host" };
                }, () => (preview = Module("preview&id=" + previewId)) != null,
                () => preview.IsCompleted && RecentlyFileManager.Instance.Files.Count == 1,
                () => (modify = Module("modify&id=" + modifyId)) != null,
                () => modify.IsCompleted && RecentlyFileManager.Instance.Files.Count == 2 && Directory.GetFiles(opened).Length == 2, () =>
                {
                    ((System.Timers.Timer)ToolRun.Field(main, "_timer")).Stop();
                    main.Dispose();
                    return true;
                });

                Assert.False(preview.Result.ToObject<AjaxResult>().IsError, preview.Result);
                var files = RecentlyFileManager.Instance.GetCurrentRecentilyFiles();
                Assert.Equal(new[] { (modifyId, modifyTitle), (previewId, previewTitle) }, files.Select(f => (f.WorkFileId, f.Title)));
                Assert.Equal(new[] { "修改", "预览" }, files.Select(f => File.ReadAllText(f.LocalFileName)));
                Assert.All(files, f => Assert.StartsWith(client.Work.Path, f.LocalFileName));
                Assert.Equal(new[] { "修改", "预览" }, Directory.GetFiles(opened).Select(File.ReadAllText).OrderBy(t => t == "预览"));
                Assert.Equal(FileAttributes.ReadOnly, File.GetAttributes(files[1].LocalFileName) & FileAttributes.ReadOnly);
                Assert.Equal((FileAttributes)0, File.GetAttributes(files[0].LocalFileName) & FileAttributes.ReadOnly);
            }
            finally
            {
                AppInitializer.MainForm = mainForm;
            }
        }

        [Fact]
        public void TheExportModuleSavesTheServersCopyWhereTheUserChooses()
        {
            var (_, _, catalogId) = NewCatalog();
            var id = _service.NewFile(catalogId, Unique("目录"), "导出");
            var modules = (Dictionary<string, IModule>)typeof(AppInitializer)
                .GetField("_modules", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            using var client = new ClientSetup(_service, new MainConfig());
            using var server = AppInitializer.StartModuleServer().Open();
            // A folder that stays: Mono's dialogs start in the last folder they saw.
            using var target = new ToolRun.DataFile("Data", "export-" + Guid.NewGuid().ToString("N") + ".txt");
            var run = new ToolRun();
            run.FileAnswers.Enqueue(target.Path);
            Task<string> answer = null;
            run.Show(() =>
            {
                var form = new Form { Name = "main" };
                modules.Clear();
                AppInitializer.InitModules(form);
                return form;
            }, () =>
            {
                answer = Task.Run(() =>
                {
                    using var http = new HttpClient();
                    var request = new HttpRequestMessage(HttpMethod.Post, $"http://127.0.0.1:{SELBETROEnviroment.MainConfig.LocalModuleServicePort}/?module=export")
                    {
                        Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["id"] = id }),
                    };
                    request.Headers.Add("token", _service.Jwt);
                    request.Headers.Add("uid", _service.Uid);
                    return http.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
                });
                return true;
            }, () => answer.IsCompleted);

            var reply = answer.Result.ToObject<AjaxResult>();
            Assert.False(reply.IsError, answer.Result);
            Assert.Equal("导出", File.ReadAllText(target.Path));
        }

        [Fact]
        public void TheMainWindowPollsTheServerShowsTheUserThePageUpdatesAndForgetsTheTokenOnLogout()
        {
            var mainForm = AppInitializer.MainForm;
            using var client = new ClientSetup(_service, new MainConfig());
            using var server = AppInitializer.StartModuleServer().Open();
            AntMainFrm main = null;
            Task<string> answer = null;
            string shown = null;
            try
            {
                new ToolRun().Show(() =>
                {
                    main = MainWindow();
                    SELBETROEnviroment.MainConfig.RFServerUri = "http://127.0.0.1:" + LoopbackPort.Free();
                    return new Form { Name = "host" };
                },
                // The state button follows the 2-second poll of the configured server.
                () => !ToolRun.Field<Control>(main, "serverState").Enabled,
                () => (SELBETROEnviroment.MainConfig.RFServerUri = _service.Address) != null,
                () => ToolRun.Field<Control>(main, "serverState").Enabled,
                () => (answer = Module("updateCurrentUser")) != null, () => answer.IsCompleted, () =>
                {
                    Assert.False(answer.Result.ToObject<AjaxResult>().IsError, answer.Result);
                    shown = ToolRun.Field<Control>(main, "btnUser").Text;
                    return (answer = Module("logout")) != null;
                }, () => answer.IsCompleted && ToolRun.Field<Control>(main, "btnUser").Text == "访客", () =>
                {
                    ((System.Timers.Timer)ToolRun.Field(main, "_timer")).Stop();
                    main.Dispose();
                    return true;
                });

                Assert.Equal("超级管理员", shown);
                Assert.False(answer.Result.ToObject<AjaxResult>().IsError, answer.Result);
                Assert.Null(SELBETROEnviroment.AccessToken);
            }
            finally
            {
                AppInitializer.MainForm = mainForm;
            }
        }

        [Fact]
        public void TheEnterpriseSettingsShowTheServerAsItDescribesItselfOrTheLastKnownWhenItIsDown()
        {
            using var client = new ClientSetup(_service, new MainConfig());
            Dictionary<string, string> Shown()
            {
                DrabeNex.DccApp.Views.ConsoleForm window = null;
                Dictionary<string, string> rows = null;
                new ToolRun().Show(() => window = new DrabeNex.DccApp.Views.ConsoleForm { Name = "console" }, () =>
                {
                    rows = window.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>()
                        .GroupBy(i => i.Text).ToDictionary(g => g.Key, g => g.First().SubItems[1].Text);
                    return true;
                });
                return rows;
            }

            var up = Shown();
            Assert.Equal(("正常", _service.Address, SELBETROEnviroment.CurrentOS.Name), (up["状态"], up["服务器标识"], up["系统名称"]));
            SELBETROEnviroment.MainConfig.RFServerUri = "http://127.0.0.1:" + LoopbackPort.Free();
            var down = Shown();
            Assert.Equal(("无法连接（显示上次的信息）", _service.Address), (down["状态"], down["服务器标识"]));
        }
    }
}

/*
 * Tests that drive the desktop client against an in-process copy of the document-control service
 * over real HTTP. The ClientServiceHost fixture starts that service once per test class and signs
 * in once, keeping the uid and jwt cookies. Its Query, Download and NewFile helpers send those
 * values as headers to seed and check server data. Each test swaps the client's static
 * SELBETROEnviroment state, mostly through ClientSetup, which puts it back on Dispose, and
 * registers the client's modules on a fresh form through ModuleHost or MainWindow. It then runs
 * forms with ToolRun.Show, whose step functions return false until what they wait for has
 * happened, while page requests reach the local module server through Module.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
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
using DrabeNex.DccApp.Views.ESign;
using DrabeNex.DccCore.Utility;
using DrabeNex.Dcc.Tests.Net48.OfficeTools;
using DrabeNex.DccShare;
using Xunit;

namespace DrabeNex.Dcc.Tests.Net48.Client
{
    /// <summary>The service (005, its net10.0 build) signed in over HTTP as the seeded admin.</summary>
    public sealed class ClientServiceHost : IDisposable
    {
        /// <summary>
        /// The running service behind every helper here; its BaseAddress, CreateClient and Folder
        /// are all read from it, and it is stopped only when the fixture is disposed.
        /// </summary>
        private readonly ServiceHost _host = new ServiceHost();

        /// <summary>
        /// Signs in once for the whole test class, blocking on the POST because a constructor
        /// cannot await. The sign-in response's Set-Cookie headers fill the container, which is the
        /// only place Uid and Jwt come from.
        /// </summary>
        public ClientServiceHost()
        {
            Address = _host.BaseAddress.ToString().TrimEnd('/');
            var cookies = new CookieContainer();
            // The client made with this container stores the cookies the sign-in answer sets; it
            // is disposed right after, and the container keeps them.
            using var client = _host.CreateClient(cookies);
            client.PostAsync("/Home/SubmitLogin", new FormUrlEncodedContent(new Dictionary<string, string> { ["user"] = "admin", ["pwd"] = "123456" }))
                .GetAwaiter().GetResult();
            // Reads the cookies stored for the service's own address, which is where the sign-in
            // set them.
            var sent = cookies.GetCookies(_host.BaseAddress);
            // The null-conditional yields null instead of throwing when a cookie is missing; the
            // test class constructor then stops each test on the missing jwt.
            Uid = sent["uid"]?.Value;
            Jwt = sent["jwt"]?.Value;
        }

        /// <summary>
        /// The service's address without a trailing slash, used both for the helpers' URLs and as
        /// the client's configured server.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// The signed-in admin's user id, sent as the "uid" header and compared with what the
        /// client reports as its user.
        /// </summary>
        public string Uid { get; }

        /// <summary>
        /// The signed-in admin's token, sent as the "jwt" header here and as the "token" header by
        /// module requests.
        /// </summary>
        public string Jwt { get; }

        /// <summary>The service's folder, for its file settings.</summary>
        public string Folder => _host.Folder;

        /// <summary>POST /OS/Query?knl=ProjectAdmin&amp;ma=Admin.{ma} as the admin; returns Data.</summary>
        public JsonElement Query(string ma, object body = null)
        {
            // Each call uses a new client with no cookie container, so the identity travels only
            // in the uid and jwt headers added below.
            using var http = new HttpClient();
            // A null body is sent as an empty JSON object "{}", so actions that take no arguments
            // still get valid JSON.
            var content = new StringContent(JsonSerializer.Serialize(body ?? new { }), Encoding.UTF8, "application/json");
            // The identity headers go on the content, so they are sent among the body's headers of
            // the POST.
            content.Headers.Add("uid", Uid);
            content.Headers.Add("jwt", Jwt);
            // The action name is prefixed with "Admin.": for ma "WorkProject/WorkProjectTypeSave"
            // the query becomes ma=Admin.WorkProject/WorkProjectTypeSave. Both .Result calls block
            // until the reply body is read.
            var text = http.PostAsync($"{Address}/OS/Query?knl=ProjectAdmin&ma=Admin.{ma}", content).Result.Content.ReadAsStringAsync().Result;
            var json = JsonDocument.Parse(text).RootElement;
            // Any answer flagged IsError fails the calling test at once, with the raw reply text
            // as the assertion message.
            Assert.False(json.GetProperty("IsError").GetBoolean(), text);
            // Cloned so the returned element stays usable apart from the parsed document it came
            // from.
            return json.GetProperty("Data").Clone();
        }

        /// <summary>The file's current copy as the service streams it.</summary>
        public string Download(string id)
        {
            // Same header scheme as Query, but the answer is returned as text without parsing, so
            // a file's content is read directly and only text files compare meaningfully.
            using var http = new HttpClient();
            // The request names the file by id and asks for it as a download through the down
            // flag.
            var content = new StringContent(JsonSerializer.Serialize(new { id, down = true }), Encoding.UTF8, "application/json");
            content.Headers.Add("uid", Uid);
            content.Headers.Add("jwt", Jwt);
            // The reply body itself is the file's current content, which tests compare with what
            // the client pushed.
            return http.PostAsync($"{Address}/OS/QueryDownload?knl=ProjectAdmin&ma=Admin.WorkProjectFile/FileCheckDownload", content).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>A text file uploaded as the page does it (/Upload/UploadChunk, then WorkProjectFileUpload); returns its id.</summary>
        public string NewFile(string catalogId, string title, string text) => NewFile(catalogId, title, Encoding.UTF8.GetBytes(text), ".txt", "text/plain");

        /// <summary>
        /// Uploads in two calls. The raw bytes go to /Upload/UploadChunk with their MD5, and the
        /// file is then registered in the catalog with the save path that upload returned. Single()
        /// makes the test fail unless the registration answers with exactly one id.
        /// </summary>
        public string NewFile(string catalogId, string title, byte[] bytes, string ext, string mimeType)
        {
            string md5;
            // MD5 as lowercase hex, two characters per byte ("x2"), so a byte 0x0A becomes "0a"
            // and the digest is 32 characters long.
            using (var hash = System.Security.Cryptography.MD5.Create()) md5 = string.Concat(hash.ComputeHash(bytes).Select(b => b.ToString("x2")));
            using var http = new HttpClient();
            // The chunk form carries the bytes under "file" with the name title + ext, the id
            // "f1", and the digest under "f1md5"; the digest field's name begins with that id.
            var form = new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", title + ext }, { new StringContent("f1"), "id" }, { new StringContent(md5), "f1md5" } };
            form.Headers.Add("uid", Uid);
            form.Headers.Add("jwt", Jwt);
            // Only Data.savePath is read from the upload's answer; it ties the stored chunk to the
            // registration below.
            var upload = JsonDocument.Parse(http.PostAsync(Address + "/Upload/UploadChunk", form).Result.Content.ReadAsStringAsync().Result).RootElement.GetProperty("Data");
            // The file list is serialized to a JSON string on its own, so the registration body
            // carries Files as text containing a JSON array of one record.
            var files = JsonSerializer.Serialize(new[] { new { CatID = catalogId, Title = title, Ext = ext, CheckMD5 = md5, MimeType = mimeType, AuthType = 0, Length = bytes.Length, SavePath = upload.GetProperty("savePath").GetString() } });
            // The registration goes through Query, so an IsError answer fails the test; its Data
            // is an array holding the new file's id.
            return Query("WorkProjectFile/WorkProjectFileUpload", new { Category = catalogId, AuthType = 0, Files = files }).EnumerateArray().Single().GetString();
        }

        /// <summary>
        /// Stops the service once every test of the class has run, as xUnit disposes class fixtures
        /// last.
        /// </summary>
        public void Dispose() => _host.Dispose();
    }

    /// <summary>The desktop client's own calls against a running service.</summary>
    public class ClientServiceTests : IClassFixture<ClientServiceHost>
    {
        /// <summary>
        /// One fixture instance is shared by every test in the class, so server data from one test
        /// stays visible to the others; this is why NewCatalog and NewFile use unique names.
        /// </summary>
        private readonly ClientServiceHost _service;

        /// <summary>
        /// xUnit builds a new test class instance for each test, so this check runs before every
        /// test and stops each one early if the sign-in gave no token.
        /// </summary>
        public ClientServiceTests(ClientServiceHost service)
        {
            _service = service;
            Assert.False(string.IsNullOrEmpty(service.Jwt), "no jwt from the sign-in");
        }

        /// <summary>
        /// Runs the server selector with a real UDP announcement. The first OK, on an address where
        /// nothing listens, must be refused with exactly one message. The announced server is then
        /// chosen and must become current everywhere the client keeps it.
        /// </summary>
        [Fact]
        public void AServerAnnouncedOnTheNetworkIsChosenInTheSelectorAndBecomesTheCurrentOneButADeadOneIsRefused()
        {
            // Choosing saves the main and user configs and the server history: all are put back.
            using var main = new ToolRun.DataFile("Data", "main.manifest.json");
            using var user = new ToolRun.DataFile("Data", "user", "user.manifest.json");
            using var history = new ToolRun.DataFile("Data", "os.dat");
            // The three globals the selector changes are captured here and restored in finally,
            // after the DataFile guards above have taken care of the saved files.
            var config = SELBETROEnviroment.MainConfig;
            var os = SELBETROEnviroment.CurrentOS;
            var userServer = DrabeNex.DccCore.Config.UserConfig.Instance.RFServerUri;
            // A blank config and no current server, so every value asserted afterwards can only
            // have been written by the choice made in the selector.
            SELBETROEnviroment.MainConfig = new MainConfig();
            SELBETROEnviroment.CurrentOS = null;
            // The announcement a server on the network sends to the selector's discovery port.
            var announce = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { Host = _service.Address, Name = "网络上的文控" }));
            // An unbound UdpClient sends from an ephemeral port, so the datagram reaches whatever
            // listens on the discovery port named in Send.
            using var udp = new System.Net.Sockets.UdpClient();
            ServerSelectFrm selector = null;
            var run = new ToolRun();
            try
            {
                // The steps are: create the selector, send the announcement, wait until the list
                // holds exactly that one server, type a dead address and click OK, wait for the
                // one refusal message, then select the announced entry and click OK. The last step
                // never reports done, so nothing after the second OK is driven by the test.
                var result = run.Show(() => selector = new ServerSelectFrm { Name = "selector" },
                    () => udp.Send(announce, announce.Length, "127.0.0.1", 9050) > 0,
                    () => ToolRun.Field<ListBox>(selector, "lstServers").Items.Count == 1, () =>
                    {
                        // LoopbackPort.Free gives a port with nothing listening, so the typed
                        // address cannot answer and the selector keeps the dialog open with a
                        // message.
                        ToolRun.Field<TextBox>(selector, "txtUri").Text = "127.0.0.1:" + LoopbackPort.Free();
                        return ToolRun.Click(ToolRun.Field<Button>(selector, "btnOk"));
                    }, () => run.Messages.Count == 1, () =>
                    {
                        // Index 0 is the only entry, the announcement sent above, so it is the
                        // fixture's address that gets chosen.
                        ToolRun.Field<ListBox>(selector, "lstServers").SelectedIndex = 0;
                        return ToolRun.Click(ToolRun.Field<Button>(selector, "btnOk"));
                    }, () => false);

                // The choice has to reach four places: the selector's SelectUri, CurrentOS.Host,
                // the main config and the user config.
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(_service.Address, selector.SelectUri);
                Assert.Equal(_service.Address, SELBETROEnviroment.CurrentOS.Host);
                Assert.Equal(_service.Address, SELBETROEnviroment.MainConfig.RFServerUri);
                Assert.Equal(_service.Address, DrabeNex.DccCore.Config.UserConfig.Instance.RFServerUri);
            }
            finally
            {
                // Discovery stops once its receive wakes up.
                ServerSearcher.Instance.Stop();
                // A second announcement after Stop wakes the blocked receive so the discovery loop
                // can end; without it the listener would stay waiting on the port.
                udp.Send(announce, announce.Length, "127.0.0.1", 9050);
                // Restored in finally so a failing assertion does not leave this server or a blank
                // config to later tests.
                SELBETROEnviroment.MainConfig = config;
                SELBETROEnviroment.CurrentOS = os;
                DrabeNex.DccCore.Config.UserConfig.Instance.RFServerUri = userServer;
            }
        }

        /// <summary>
        /// Asks the service for the current session with the real token, then with a forged one for
        /// the same user; only the first may return the user.
        /// </summary>
        [Fact]
        public void TheCurrentSessionComesBackOnlyForASignedInToken()
        {
            // Saved first and restored in finally, because both globals are replaced for the test.
            var config = SELBETROEnviroment.MainConfig;
            var token = SELBETROEnviroment.AccessToken;
            // A config naming only the server is enough, because GetCurrentSession reads the
            // server address from MainConfig.
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = _service.Address };
            try
            {
                // The fixture's own uid and jwt, so the session returned must carry the same user
                // id.
                SELBETROEnviroment.AccessToken = new AccessToken(_service.Uid, _service.Jwt);
                var session = ServerSearcher.Instance.GetCurrentSession();
                Assert.False(session.IsError, session.Message);
                Assert.Equal(_service.Uid, session.Data.UserId);

                // The real uid with a token the service never issued. An error or an empty Data
                // both count as refused, so the test does not depend on which of the two the
                // service returns.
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
            // No form here: a control made on this thread would take the UI thread Mono resumes on.
            if (!Modules.ContainsKey("listtool")) AppInitializer.InitModules(null);
            // Captured before the module port and token are replaced, and restored in finally.
            var config = SELBETROEnviroment.MainConfig;
            var token = SELBETROEnviroment.AccessToken;
            // A free loopback port for the module server, and no token, so any token present
            // afterwards can only have come from a request.
            SELBETROEnviroment.MainConfig = new MainConfig { RFServerUri = _service.Address, LocalModuleServicePort = LoopbackPort.Free() };
            SELBETROEnviroment.AccessToken = null;
            try
            {
                // Open returns a disposable handle, so the module server stops when the try block
                // ends, even on a failed assertion.
                using var server = AppInitializer.StartModuleServer().Open();
                // listtool is requested because the registration guard above ensures it exists.
                var prefix = $"http://127.0.0.1:{SELBETROEnviroment.MainConfig.LocalModuleServicePort}/?module=listtool";
                using var http = new HttpClient();

                // A bare GET with no token or uid header must be answered with an error and the
                // expected message, and must leave the client without a token.
                var bare = http.GetAsync(prefix).Result.Content.ReadAsStringAsync().Result.ToObject<AjaxResult>();
                Assert.True(bare.IsError);
                Assert.Equal("请先在浏览器内登录", bare.Message);
                Assert.Null(SELBETROEnviroment.AccessToken);

                // Module adds the fixture's token and uid headers, and the server adopts them as
                // the client's AccessToken, which the next asserts compare field by field.
                var answer = Module("listtool").Result.ToObject<AjaxResult>();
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

        /// <summary>
        /// Appends the first 8 hex characters of a new GUID, for example "项目" + "3f2a9c1b"; the
        /// shared service keeps data between tests, so names must not repeat.
        /// </summary>
        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>The file settings, a project with the admin as its manager and a catalog "图纸" under its root.</summary>
        private (string ProjectId, string Name, string CatalogId) NewCatalog()
        {
            // Finds the first listed item whose Name starts with the given name and returns its
            // ID. Names made by Unique do not collide in practice, and First throws, failing the
            // test, if nothing matches.
            string IdOf(JsonElement items, string name) => items.EnumerateArray().First(i => i.GetProperty("Name").GetString().StartsWith(name)).GetProperty("ID").GetString();
            // Storage folders under the service's own folder, so file settings point inside the
            // test's service.
            var files = Path.Combine(_service.Folder, "dcc");
            // File settings are saved before any project exists, so that uploads have temp,
            // storage and back folders to use.
            _service.Query("WorkProjectFile/WorkProjectFileSettingSave", new { TempDir = Path.Combine(files, "temp"), StorageDir = Path.Combine(files, "storage"), PlaceonPath = Path.Combine(files, "back"), Encryption = 1, Version = 1 });
            var typeName = Unique("类型");
            var groupName = Unique("组");
            var name = Unique("项目");
            // The type and group are created first because the project save takes their ids, which
            // are looked up afterwards by name through the select queries.
            _service.Query("WorkProject/WorkProjectTypeSave", new { Name = typeName, Tag = "DC", Sort = 1 });
            _service.Query("WorkProject/WorkProjectGroupSave", new { Name = groupName, Sort = 1 });
            // The admin is both manager and only member, so the signed-in client may select and
            // change the project's files.
            _service.Query("WorkProject/WorkProjectSave", new
            {
                Name = name, WorkProjectType = IdOf(_service.Query("WorkProject/WorkProjectTypeSelect"), typeName),
                WorkProjectGroup = IdOf(_service.Query("WorkProject/WorkProjectGroupSelect"), groupName),
                Year = 2025, Status = 2, IsCheck = false, IsAudit = false, Manager = _service.Uid, Members = _service.Uid
            });
            // Searches by the unique project name; Single fails the test unless exactly one
            // project matches.
            var projectId = _service.Query("WorkProject/WorkProjectIndex", new { kw = name }).GetProperty("Results").EnumerateArray().Single().GetProperty("ID").GetString();
            // A new project is expected to have exactly one top-level catalog, its root, which
            // becomes the new catalog's parent.
            var root = _service.Query("WorkProjectFile/CatalogIndex", new { projectID = projectId }).EnumerateArray().Single().GetProperty("ID").GetString();
            // Returns the project id, its name and the id of the new catalog placed under the
            // root.
            return (projectId, name, _service.Query("WorkProjectFile/WorkProjectFileCategorySave", new { Name = "图纸", ProjectID = projectId, ParentID = root }).GetProperty("ID").GetString());
        }

        /// <summary>
        /// The client as its start leaves it for this service: the main config, the "dcc" work folder,
        /// the current server and its folder mapping; all put back on Dispose.
        /// </summary>
        private sealed class ClientSetup : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so these capture the client's
            /// globals as they were before the constructor changes them, for Dispose to restore.
            /// </summary>
            private readonly MainConfig _config = SELBETROEnviroment.MainConfig;
            private readonly AccessToken _token = SELBETROEnviroment.AccessToken;
            private readonly IMainForm _mainForm = AppInitializer.MainForm;
            private readonly OSInfo _os = SELBETROEnviroment.CurrentOS;
            private readonly Dictionary<string, AppEnviroment> _apps = SELBETROEnviroment.AppConfigSection;
            /// <summary>
            /// Guards the saved folder mappings that CreateMapping writes, restoring the file on
            /// Dispose.
            /// </summary>
            private readonly ToolRun.DataFile _mappings = new ToolRun.DataFile("Data", "mapping.dat");

            /// <summary>
            /// Mutates the config passed in: its server address and module port are always
            /// overwritten, so callers set only the other options.
            /// </summary>
            public ClientSetup(ClientServiceHost service, MainConfig config)
            {
                config.RFServerUri = service.Address;
                // A free loopback port for this test's module server; Module reads the same value
                // back from MainConfig.
                config.LocalModuleServicePort = LoopbackPort.Free();
                SELBETROEnviroment.MainConfig = config;
                // Only the "dcc" section is present, and its DCWorkDir is this setup's temporary
                // folder. The Work property's initializer has already run, so Work.Path exists
                // here.
                SELBETROEnviroment.AppConfigSection = new Dictionary<string, AppEnviroment> { ["dcc"] = new AppEnviroment { ["DCWorkDir"] = Work.Path } };
                // The service describes itself through CheckOS, and that answer becomes the
                // current server that mappings and paths are keyed on.
                SELBETROEnviroment.CurrentOS = ServerSearcher.Instance.CheckOS(service.Address).Data;
                // Builds the folder mapping from the current server and work folder set just
                // above, so it must run after them.
                AppInitializer.CreateMapping();
            }

            public TestDirectory Work { get; } = new TestDirectory();

            public void Dispose()
            {
                // Runs before CurrentOS is restored, because the filter matches on the current
                // server's Host; after the restore it would target the previous server instead.
                WorkFileMappingMonitorManager.Instance.Mappings.RemoveAll(m => m.MimedexOS.Host == SELBETROEnviroment.CurrentOS?.Host);
                SELBETROEnviroment.MainConfig = _config;
                SELBETROEnviroment.AccessToken = _token;
                AppInitializer.MainForm = _mainForm;
                SELBETROEnviroment.CurrentOS = _os;
                SELBETROEnviroment.AppConfigSection = _apps;
                // The selected project, catalog and files from the module requests are cleared so
                // the next test starts with no selection.
                DrabeNex.DccCore.TemporaryData.Instance.SelectedMap.Reset();
                _mappings.Dispose();
                // The work folder is disposed last, after everything that may point into it has
                // been reset.
                Work.Dispose();
            }
        }

        /// <summary>
        /// Covers the whole round trip through the client's storage: select a catalog, add a folder
        /// and a file, find the file on the service, pull it, change it and push it back.
        /// </summary>
        [Fact]
        public void AFolderAndAFileAddedToTheSelectedCatalogReachTheServiceAndTheFileIsPulledChangedAndPushed()
        {
            var (projectId, name, catalogId) = NewCatalog();
            using var client = new ClientSetup(_service, new MainConfig());
            // The singleton that the select module fills; assertions read the chosen catalog,
            // project and files from it.
            var selected = DrabeNex.DccCore.TemporaryData.Instance.SelectedMap;
            var title = Unique("桥墩图");
            // The source file is inside the work folder, where AddLocalFile picks it up.
            var source = client.Work.File(title + ".txt");
            File.WriteAllText(source, "第一版");
            using var server = AppInitializer.StartModuleServer().Open();
            // Blocks on one module request and fails with the raw answer if it is flagged as an
            // error.
            void Selected(string query)
            {
                var answer = Module(query).Result;
                Assert.False(answer.ToObject<AjaxResult>().IsError, answer);
            }
            // The storage works on whatever SelectedMap holds, so its calls come after the select
            // requests.
            var storage = new LocalProjectFileStorage(new UIRequestHandler(null));
            string serverId = null, pulled = null;
            Task chain = null;
            // The select module runs on the main form's thread: the form is the one the
            // modules are registered with, shown on the tests' UI thread; the storage calls
            // run beside it, as the toolbar's handlers await them.
            new ToolRun().Show(ModuleHost, () =>
            {
                // The chain runs off the UI thread so that its awaits and blocking Module calls do
                // not stall the message loop that the select module invokes on.
                chain = Task.Run(async () =>
                {
                    // type=1 with a catalog id selects that catalog; type=2, below, selects a file
                    // by its server id.
                    Selected("select&type=1&pageId=p1&id=" + catalogId);
                    Assert.Equal(("图纸", name), (selected.ProjectFileCatalog.Name, selected.ProjectInfo.Name));

                    Directory.CreateDirectory(client.Work.File("分册"));
                    // The folder is created on the service under the selected catalog, which is
                    // why its ParentID must equal catalogId.
                    var folder = await storage.AddDirectory(client.Work.File("分册"));
                    Assert.False(folder.IsError, folder.Message);
                    Assert.Equal(("分册", catalogId), (folder.Data.Name, folder.Data.ParentID));

                    var added = await storage.AddLocalFile(source, new NewFileDto { AuthType = 1 });
                    Assert.False(added.IsError, added.Message);
                    // AddLocalFile does not return the server id, so it is found by searching the
                    // catalog for the unique title; Single fails unless exactly one file matches.
                    serverId = _service.Query("WorkProjectFile/WorkProjectFileIndex", new { kw = title, catType = 1, projectId, cat = catalogId })
                        .GetProperty("Results").EnumerateArray().Single().GetProperty("ID").GetString();

                    Selected($"select&type=2&pageId=p1&id={serverId}");
                    var file = selected.Files.Single();
                    // Pull downloads the server's copy and sets the file's LocalFileName, which is
                    // read right after.
                    var pull = await storage.Pull(file, null, null);
                    Assert.False(pull.IsError, pull.Message);
                    pulled = file.LocalFileName;
                    Assert.Equal("第一版", File.ReadAllText(pulled));

                    // The local copy is overwritten before Push, so the service must end up
                    // serving the new text.
                    File.WriteAllText(pulled, "第二版");
                    var push = await storage.Push(file, null, null);
                    Assert.False(push.IsError, push.Message);
                });
                // Returning true finishes this step once the chain has started; the next step
                // waits for the chain to complete.
                return true;
            }, () => chain.IsCompleted);

            // The chain also completes when an assertion inside it throws; GetResult rethrows that
            // exception here, so it fails the test.
            chain.GetAwaiter().GetResult();
            // The service serves the pushed copy, and the local copy was pulled again.
            Assert.Equal("第二版", _service.Download(serverId));
            Assert.Equal("第二版", File.ReadAllText(pulled));
        }

        /// <summary>
        /// One file is known to the service and pulled; a second is faked as locally added, with an
        /// id the service has never seen. Listing must show both, and deleting must keep the known
        /// one and remove the unknown one.
        /// </summary>
        [Fact]
        public void TheSelectedCatalogsLocalFilesAreListedAndOnlyOnesTheServerDoesNotKnowAreDeleted()
        {
            var (_, _, catalogId) = NewCatalog();
            var title = Unique("已知");
            // Created directly on the service, so the client sees it only through the select and
            // pull below.
            var known = _service.NewFile(catalogId, title, "服务器");
            using var client = new ClientSetup(_service, new MainConfig());
            using var server = AppInitializer.StartModuleServer().Open();
            var selected = DrabeNex.DccCore.TemporaryData.Instance.SelectedMap;
            var storage = new LocalProjectFileStorage(new UIRequestHandler(null));
            // A fresh GUID used as a server id, so the service cannot know this file.
            var unknown = Guid.NewGuid().ToString();
            string pulled = null, added = null, listed = null, keep = null, delete = null;
            Task chain = null;
            new ToolRun().Show(ModuleHost, () =>
            {
                chain = Task.Run(async () =>
                {
                    // Selecting the catalog first is needed, since the file selection and the
                    // paths below are resolved within it.
                    Module("select&type=1&pageId=p1&id=" + catalogId).Wait();
                    Module("select&type=2&pageId=p1&id=" + known).Wait();
                    // The pull puts the known file on disk, giving localDel a known file to keep.
                    Assert.False((await storage.Pull(selected.Files.Single(), null, null)).IsError);
                    pulled = selected.Files.Single().LocalFileName;
                    // A file added here and not yet pushed, as AddLocalFile leaves it before its push.
                    added = storage.RenderLocalPath(WorkFileMappingMonitorManager.Instance.GetMappingByHost(_service.Address),
                        Path.Combine(selected.ProjectFileCatalog.Template_File, "New1", "0.01.txt"));
                    Directory.CreateDirectory(Path.GetDirectoryName(added));
                    File.WriteAllText(added, "本地");
                    // The metadata gives the file a server record with the unknown id, and the
                    // IsNew flag below marks it as not yet pushed.
                    WorkFileMetadataManager.SetCustomProperty(new FileInfo(added), new WorkProjectFileServerInfo { ID = unknown, Title = "新增", Ext = ".txt" });
                    WorkFileMetadataManager.SetCustomProperty(new FileInfo(added), "IsNew", "1");
                    // The list, keep and delete answers are captured as raw text and checked after
                    // the run.
                    listed = await Module("listlocalfiles&id=" + catalogId);
                    keep = await Module("localDel&id=" + known);
                    delete = await Module("localDel&id=" + unknown);
                });
                return true;
            }, () => chain.IsCompleted);

            chain.GetAwaiter().GetResult();
            // Rows are ordered by whether their Name is "新增": false sorts before true, so the
            // known file comes first and the order is fixed.
            var rows = JsonDocument.Parse(listed).RootElement.GetProperty("Data").EnumerateArray()
                .Select(r => (r.GetProperty("ID").GetString(), r.GetProperty("Name").GetString())).OrderBy(r => r.Item2 == "新增");
            Assert.Equal(new[] { (known, title), (unknown, "新增") }, rows);
            Assert.False(keep.ToObject<AjaxResult>().IsError, keep);
            Assert.False(delete.ToObject<AjaxResult>().IsError, delete);
            // The known file's pulled copy survives its localDel request.
            Assert.True(File.Exists(pulled));
            // The fake file's whole folder is gone, not just the file.
            Assert.False(Directory.Exists(Path.GetDirectoryName(added)));
        }

        /// <summary>A module request as the page sends it (GET with the query, or POST with form fields), with the signed-in user's token.</summary>
        private Task<string> Module(string query, Dictionary<string, string> form = null) => Task.Run(() =>
        {
            // Built per call; the method is GET without form fields and POST with them, and the
            // port comes from the current MainConfig, so it must be called after ClientSetup or an
            // equivalent has set it.
            using var http = new HttpClient();
            // The module and its arguments go in the query: "select&type=1&id=X" yields
            // ?module=select&type=1&id=X.
            var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, $"http://127.0.0.1:{SELBETROEnviroment.MainConfig.LocalModuleServicePort}/?module=" + query)
            {
                Content = form == null ? null : new FormUrlEncodedContent(form),
            };
            // The token is sent under "token", not "jwt" as for the service, together with "uid";
            // the module server takes the session from these.
            request.Headers.Add("token", _service.Jwt);
            request.Headers.Add("uid", _service.Uid);
            // The blocking reads run inside Task.Run, so callers in UI steps get a task instead of
            // blocking the thread the module server may invoke on.
            return http.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        });

        /// <summary>The module keys the client has registered.</summary>
        private static Dictionary<string, IModule> Modules => (Dictionary<string, IModule>)typeof(AppInitializer)
            .GetField("_modules", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>A form the modules are registered with, as the main window registers them.</summary>
        private static Form ModuleHost()
        {
            // A plain form standing in for the main window; modules invoke on it, so it has to be
            // the form ToolRun shows.
            var form = new Form { Name = "main" };
            // The dictionary is static and outlives tests, so it is cleared before modules are
            // registered again, here bound to this form.
            Modules.Clear();
            AppInitializer.InitModules(form);
            return form;
        }

        /// <summary>The main window as its Load joins it (the modules registered with it), not shown.</summary>
        private static AntMainFrm MainWindow()
        {
            // Created but not shown; only its handle and module registration are set up.
            var main = new AntMainFrm();
            // Its handle made, as showing it does: the modules invoke on it.
            GC.KeepAlive(main.Handle);
            // Cleared for the same reason as in ModuleHost, so every module is bound to this
            // window rather than a previous test's form.
            Modules.Clear();
            AppInitializer.InitModules(main);
            return main;
        }

        /// <summary>Posts a call of one of the main window's handlers, as a click arrives.</summary>
        private static bool Post(AntMainFrm main, string handler, params object[] args) =>
            main.BeginInvoke(new Action(() => typeof(AntMainFrm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, args))) != null;

        /// <summary>
        /// Sets the program for .txt to one that copies the file it opens into the returned folder
        /// (keeping both of two same-named files), so a test sees what it was given.
        /// </summary>
        private static string CopyOpenedFiles(ClientSetup client)
        {
            // The folder sits under the work folder, so ClientSetup's Dispose removes it.
            var opened = client.Work.File("opened");
            Directory.CreateDirectory(opened);
            // Replaces all file associations: .txt files open with /bin/cp, which copies the file
            // given in place of {0} into the folder. With GNU cp's --backup=numbered, a second
            // copy of the same name keeps the first as a "~1~" backup, so the folder's file count
            // tells how many opens happened.
            SELBETROEnviroment.MainConfig.FileAssociationSettings = new List<FileAssociationSetting>
            {
                new FileAssociationSetting { Name = "复制", Ext = ".txt", ExecutePath = "/bin/cp", Arguments = "--backup=numbered {0} " + opened + "/" }
            };
            return opened;
        }

        /// <summary>Stops the main window's server poll and disposes it.</summary>
        private static void CloseMainWindow(AntMainFrm main)
        {
            ((System.Timers.Timer)ToolRun.Field(main, "_timer")).Stop();
            // The poll timer is stopped before Dispose so its callback does not run against a
            // disposed window.
            main.Dispose();
        }

        /// <summary>
        /// Previews one file and opens another for change from the page, then previews a personal
        /// file. It checks the recent list, the copies the association made, and that the preview
        /// is read-only while the changed file is writable.
        /// </summary>
        [Fact]
        public void FilesPreviewedOrModifiedFromThePageAreDownloadedOpenedReadOnlyOrWritableAndListedAsRecent()
        {
            var (_, _, catalogId) = NewCatalog();
            var (previewTitle, modifyTitle) = (Unique("说明"), Unique("计算书"));
            // Two files with different content, so the copies made by the association can be told
            // apart by their text.
            var (previewId, modifyId) = (_service.NewFile(catalogId, previewTitle, "预览"), _service.NewFile(catalogId, modifyTitle, "修改"));
            // Guards the saved recent list, which the preview and modify requests write.
            using var recent = new ToolRun.DataFile("Data", "recent.dat");
            using var client = new ClientSetup(_service, new MainConfig { FileOpenTaskType = 1 });
            // The association points at the opened folder before any request, so each download is
            // copied there as it opens.
            var opened = CopyOpenedFiles(client);
            using var server = AppInitializer.StartModuleServer().Open();
            // A personal file, named by its storage folder and file name.
            var mine = Path.Combine(_service.Folder, "MyStorages", _service.Uid, "data");
            Directory.CreateDirectory(mine);
            File.WriteAllText(Path.Combine(mine, "个人.txt"), "个人");
            AntMainFrm main = null;
            Task<string> preview = null, modify = null, personal = null;
            // The steps are: preview, then wait for one recent file; modify, then wait for two
            // recent files and two copies; preview the personal file by type=my, its storage
            // folder name and escaped file name, then wait for a third copy. The main window is
            // made in the first step so modules invoke on it.
            new ToolRun().Show(() =>
            {
                main = MainWindow();
                return new Form { Name = "host" };
            }, () => (preview = Module("preview&id=" + previewId)) != null,
            () => preview.IsCompleted && RecentlyFileManager.Instance.Files.Count == 1,
            () => (modify = Module("modify&id=" + modifyId)) != null,
            () => modify.IsCompleted && RecentlyFileManager.Instance.Files.Count == 2 && Directory.GetFiles(opened).Length == 2,
            () => (personal = Module("preview&type=my&name=data&fileName=" + Uri.EscapeDataString("个人.txt"))) != null,
            () => personal.IsCompleted && Directory.GetFiles(opened).Length == 3, () =>
            {
                CloseMainWindow(main);
                return true;
            });

            // Checked after the run, since only the steps' conditions were checked during it.
            Assert.False(preview.Result.ToObject<AjaxResult>().IsError, preview.Result);
            var files = RecentlyFileManager.Instance.GetCurrentRecentilyFiles();
            // The recent list is expected newest first: the modified file, then the previewed one.
            Assert.Equal(new[] { (modifyId, modifyTitle), (previewId, previewTitle) }, files.Select(f => (f.WorkFileId, f.Title)));
            Assert.Equal(new[] { "修改", "预览" }, files.Select(f => File.ReadAllText(f.LocalFileName)));
            Assert.All(files, f => Assert.StartsWith(client.Work.Path, f.LocalFileName));
            // The first sort puts "预览" last and the second puts "修改" after the rest, so the texts
            // come out as 个人, 修改, 预览 whatever the copies' names.
            Assert.Equal(new[] { "个人", "修改", "预览" }, Directory.GetFiles(opened).Select(File.ReadAllText).OrderBy(t => t == "预览").ThenBy(t => t == "修改"));
            // files[1] is the preview, whose local copy must carry the read-only attribute.
            Assert.Equal(FileAttributes.ReadOnly, File.GetAttributes(files[1].LocalFileName) & FileAttributes.ReadOnly);
            // files[0] is the file opened for change, whose local copy must not be read-only.
            Assert.Equal((FileAttributes)0, File.GetAttributes(files[0].LocalFileName) & FileAttributes.ReadOnly);
        }

        /// <summary>
        /// Sends the four export requests, each of which opens a save dialog, and checks what lands
        /// in the files the dialogs are answered with.
        /// </summary>
        [Fact]
        public void TheExportModulesSaveWhatTheServiceGivesWhereTheUserChooses()
        {
            var (_, _, catalogId) = NewCatalog();
            var title = Unique("目录");
            var id = _service.NewFile(catalogId, title, "导出");
            // The id of the new file's only version, needed by exportversionfile; Single fails
            // unless there is exactly one.
            var versionId = _service.Query("WorkProjectFile/WorkProjectFileVersion", new { id }).GetProperty("Results").EnumerateArray().Single().GetProperty("ID").GetString();
            using var client = new ClientSetup(_service, new MainConfig());
            using var server = AppInitializer.StartModuleServer().Open();
            // Folders that stay: Mono's dialogs start in the last folder they saw.
            var name = "export-" + Guid.NewGuid().ToString("N");
            // The four targets are DataFile guards, so whatever the exports write is removed
            // afterwards.
            using var plain = new ToolRun.DataFile("Data", name + ".txt");
            using var version = new ToolRun.DataFile("Data", name + "-v.txt");
            using var encrypted = new ToolRun.DataFile("Data", name + "-e.txt");
            using var batch = new ToolRun.DataFile("Data", name + ".zip");
            var run = new ToolRun();
            // Dialog answers are queued in the order the requests are sent below: plain export,
            // version, encrypted, then batch.
            foreach (var target in new[] { plain, version, encrypted, batch }) run.FileAnswers.Enqueue(target.Path);
            Task<string[]> answers = null;
            run.Show(ModuleHost, () =>
            {
                // The requests run one after another on a pool thread, because each waits on a
                // save dialog that the UI thread has to answer.
                answers = Task.Run(() =>
                {
                    // export as the page posts it (form fields), the others as query fields.
                    return new[]
                    {
                        Module("export", new Dictionary<string, string> { ["id"] = id }).Result,
                        Module($"exportversionfile&id={id}&versionId={versionId}&version=1.00").Result,
                        Module("exportEncrypt&id=" + id).Result,
                        Module("batchexport&ids=" + id).Result,
                    };
                });
                return true;
            }, () => answers.IsCompleted);

            // Each answer is checked before the files, so a failed request shows its own message.
            Assert.All(answers.Result, a => Assert.False(a.ToObject<AjaxResult>().IsError, a));
            // The plain and version exports hold the uploaded text unchanged.
            Assert.Equal(("导出", "导出"), (File.ReadAllText(plain.Path), File.ReadAllText(version.Path)));
            // Only the bytes are compared for the encrypted export: they must differ from the
            // plain copy.
            Assert.NotEqual(File.ReadAllBytes(plain.Path), File.ReadAllBytes(encrypted.Path));
            // The batch export is a zip holding the file under its title plus a .xlsx entry.
            using var zip = System.IO.Compression.ZipFile.OpenRead(batch.Path);
            using var entry = new StreamReader(zip.GetEntry(title + ".txt").Open());
            Assert.Equal("导出", entry.ReadToEnd());
            Assert.Contains(zip.Entries, e => e.Name.EndsWith(".xlsx"));
        }

        /// <summary>
        /// Installs a tool from a zip served over local HTTP, lists it, opens it in its own window,
        /// and uninstalls it. The uninstall keeps the tool's data folder, and the tool must drop
        /// out of the list, the config and the ini file.
        /// </summary>
        [Fact]
        public void AToolFromThePageIsInstalledListedOpenedAndUninstalledKeepingItsData()
        {
            var appId = Unique("tool");
            // The tool installs under the client's Tools folder by its app id; finally deletes it
            // whatever happens.
            var tool = Path.Combine(AppContext.BaseDirectory, "Tools", appId);
            using var package = new MemoryStream();
            // leaveOpen true keeps the memory stream usable after the archive is disposed and its
            // directory written out.
            using (var zip = new System.IO.Compression.ZipArchive(package, System.IO.Compression.ZipArchiveMode.Create, true))
            {
                foreach (var entry in new[] { "readme.txt", "data/keep.txt" })
                {
                    // Each entry's content is its own path, so the installed readme.txt must read
                    // "readme.txt".
                    using var writer = new StreamWriter(zip.CreateEntry(entry).Open());
                    writer.Write(entry);
                }
            }
            // Answers every request with the whole package, so whatever path the InstallUrl leads
            // to gets the zip.
            using var site = new LocalHttpServer(c => c.Response.OutputStream.Write(package.ToArray(), 0, (int)package.Length));
            // The page's tool description. StartView names UserControl, so the opened window must
            // dock a plain UserControl, as asserted below.
            var config = JsonSerializer.Serialize(new
            {
                AppId = appId, Title = "测试工具", AppType = 1, ViewType = 0, Positions = new[] { 1 },
                StartView = "System.Windows.Forms.UserControl,System.Windows.Forms", InstallUrl = site.Url,
            });
            using var main = new ToolRun.DataFile("Data", "main.manifest.json");
            using var ini = new ToolRun.DataFile("mimedex.ini");
            using var client = new ClientSetup(_service, new MainConfig());
            using var server = AppInitializer.StartModuleServer().Open();
            Task<string> install = null, list = null, open = null, uninstall = null;
            Type docked = null;
            var installed = false;
            // Reports whether the saved main manifest mentions the tool, checked once after the
            // install and once after the uninstall.
            bool Saved() => File.ReadAllText(main.Path).Contains(appId);
            var run = new ToolRun();
            try
            {
                // The steps are: install; once done, list and record whether the install saved
                // config and files; open; wait for the tool window, note its docked control and
                // close it; once the open answer is in, uninstall; wait for that answer.
                run.Show(ModuleHost, () => (install = Module("installtool&config=" + Uri.EscapeDataString(config))) != null,
                () => install.IsCompleted && (list = Module("listtool")) != null
                    && (installed = Saved() && File.ReadAllText(Path.Combine(tool, "readme.txt")) == "readme.txt") | true,
                () => list.IsCompleted && (open = Module("opentool&appid=" + appId)) != null,
                () =>
                {
                    // Returns false until the tool window exists, so this step is retried until
                    // the open request has shown it.
                    var window = ToolRun.Window<ToolHostFrm>();
                    if (window == null) return false;
                    // Single fails unless the window holds exactly one control, the tool's start
                    // view.
                    docked = window.Controls.Cast<Control>().Single().GetType();
                    window.Close();
                    return true;
                }, () => open.IsCompleted && (uninstall = Module("uninstalltool&appid=" + appId)) != null,
                () => uninstall.IsCompleted);

                Assert.False(install.Result.ToObject<AjaxResult>().IsError, install.Result);
                Assert.True(installed, "the tool's files and saved config after the install");
                Assert.Contains(appId, list.Result);
                Assert.False(open.Result.ToObject<AjaxResult>().IsError, open.Result);
                Assert.Equal(typeof(UserControl), docked);
                // Uninstalled, its run data kept (the first answer): gone from the list and the saved config.
                Assert.False(uninstall.Result.ToObject<AjaxResult>().IsError, uninstall.Result);
                // The only message is the uninstall's question about keeping run data, and its
                // answer keeps the data.
                Assert.Equal(new[] { "要保留工具的运行数据？" }, run.Messages);
                // Only data/keep.txt is left; readme.txt is removed with the rest of the tool.
                Assert.Equal(new[] { Path.Combine(tool, "data", "keep.txt") }, Directory.GetFiles(tool, "*", SearchOption.AllDirectories));
                Assert.DoesNotContain(SELBETROEnviroment.MainConfig.ExtendResources, c => c.AppId == appId);
                Assert.False(Saved());
                Assert.DoesNotContain(appId, File.ReadAllText(ini.Path));
            }
            finally
            {
                // Removes the installed tool folder even when a step failed, because it lies
                // outside every DataFile guard.
                if (Directory.Exists(tool)) Directory.Delete(tool, true);
            }
        }

        /// <summary>
        /// Watches the state button follow the 2-second poll as the server goes dead and comes
        /// back, then checks the user button through an update, a logout and a handed-over session.
        /// </summary>
        [Fact]
        public void TheMainWindowPollsTheServerShowsTheUserThePageUpdatesForgetsTheTokenOnLogoutAndTakesASessionHandedOver()
        {
            using var client = new ClientSetup(_service, new MainConfig());
            using var server = AppInitializer.StartModuleServer().Open();
            AntMainFrm main = null;
            // answer is reused: first for updateCurrentUser, then for logout, whose result is
            // asserted after the run.
            Task<string> answer = null, auth = null;
            string shown = null;
            var loggedOut = false;
            // The window is made first, then the server is pointed at a port with nothing
            // listening, so the first poll must disable the state button before the real address
            // is restored.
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
                // The user's display name is recorded before logout, so it can be checked against
                // the guest label shown afterwards.
                Assert.False(answer.Result.ToObject<AjaxResult>().IsError, answer.Result);
                shown = ToolRun.Field<Control>(main, "btnUser").Text;
                return (answer = Module("logout")) != null;
            }, () => answer.IsCompleted && ToolRun.Field<Control>(main, "btnUser").Text == "访客" && (loggedOut = SELBETROEnviroment.AccessToken == null),
            // A page signed in hands its session over: the user is shown again.
            () => (auth = Module("auth")) != null, () => auth.IsCompleted && ToolRun.Field<Control>(main, "btnUser").Text == "超级管理员", () =>
            {
                CloseMainWindow(main);
                return true;
            });

            // The name the update put on the user button.
            Assert.Equal("超级管理员", shown);
            Assert.False(answer.Result.ToObject<AjaxResult>().IsError, answer.Result);
            Assert.True(loggedOut);
            // The handed-over session set the client's user id back to the admin's.
            Assert.Equal(_service.Uid, DrabeNex.DccCore.TemporaryData.Instance.UserID);
            Assert.Equal("超级管理员", SELBETROEnviroment.AccessToken.DisplayName);
        }

        /// <summary>
        /// With the server unreachable, the background task must put the pending-message text on
        /// the user button and grey it.
        /// </summary>
        [Fact]
        public void TheBackgroundPollMarksTheUserButtonAndGreysItWhileTheServerCannotBeReached()
        {
            // One enabled task running the topicmessage module every second.
            var tasks = new List<WorkTaskConfig> { new WorkTaskConfig { WorkName = "消息", Module = "topicmessage", Seconds = 1, State = true } };
            using var client = new ClientSetup(_service, new MainConfig { AutoOpen = true, WorkTasks = tasks });
            // A signed-in token, so the only thing that can stop the poll from working is the
            // unreachable server.
            SELBETROEnviroment.AccessToken = new AccessToken(_service.Uid, _service.Jwt);
            // The provider is private and static; it is read by reflection so the test can dispose
            // it and stop its timer.
            var provider = typeof(AppInitializer).GetField("_workTaskProvider", BindingFlags.NonPublic | BindingFlags.Static);
            AntMainFrm main = null;
            // The server is made unreachable before the provider is registered, so its first run
            // already fails; the step waits for the text and the grey colour together.
            new ToolRun().Show(() =>
            {
                main = MainWindow();
                SELBETROEnviroment.MainConfig.RFServerUri = "http://127.0.0.1:" + LoopbackPort.Free();
                AppInitializer.RegeditWorkTaskProvider(main);
                return new Form { Name = "host" };
            }, () => ToolRun.Field<Control>(main, "btnUser") is { Text: "待确认消息" } button && button.ForeColor == System.Drawing.Color.Gray, () =>
            {
                ((DrabeNex.DccApp.Components.WorkTasks.WorkTaskProvider)provider.GetValue(null)).Dispose();
                CloseMainWindow(main);
                return true;
            });
        }

        /// <summary>
        /// Clicks the reset menu item and checks that the work folder is emptied, recent files are
        /// forgotten and the service's mapping is removed.
        /// </summary>
        [Fact]
        public void ResettingTheLocalRepositoryEmptiesTheWorkFolderAndForgetsRecentFilesAndMappings()
        {
            using var recent = new ToolRun.DataFile("Data", "recent.dat");
            using var client = new ClientSetup(_service, new MainConfig());
            // A file and a recent entry, so the reset has something to empty and forget.
            File.WriteAllText(client.Work.File("副本.txt"), "本地");
            RecentlyFileManager.Instance.TryAddOrUpdate(new WorkProjectFileServerInfo { ID = "f1", Title = "副本", LocalFileName = client.Work.File("副本.txt") });
            var run = new ToolRun();
            AntMainFrm main = null;
            // The click is posted to the window's thread; the step after it waits for exactly two
            // messages, the confirmation first and the result second.
            run.Show(() =>
            {
                main = MainWindow();
                return new Form { Name = "host" };
            }, () => main.BeginInvoke(new Action(() => ToolRun.Field<ToolStripMenuItem>(main, "btnResetClient").PerformClick())) != null, () => run.Messages.Count == 2, () =>
            {
                CloseMainWindow(main);
                return true;
            });

            // Only the second message, the result of the reset, is checked.
            Assert.Equal("重置成功", run.Messages[1]);
            Assert.Empty(Directory.GetFileSystemEntries(client.Work.Path));
            Assert.Empty(RecentlyFileManager.Instance.GetCurrentRecentilyFiles());
            // The mapping CreateMapping made for this service is gone after the reset.
            Assert.Null(WorkFileMappingMonitorManager.Instance.GetMappingByHost(_service.Address));
        }

        /// <summary>
        /// Simulates a first start with no "dcc" settings, so the default folders are chosen and
        /// saved, then checks that the reset empties the default work folder.
        /// </summary>
        [Fact]
        public void TheFirstStartKeepsTheDefaultWorkFolderWhichTheResetEmpties()
        {
            using var recent = new ToolRun.DataFile("Data", "recent.dat");
            using var apps = new ToolRun.DataFile("Data", "apps", "dcc.manifest.json");
            using var client = new ClientSetup(_service, new MainConfig());
            // The default work folder under the client's base folder, as the assertion on
            // DCWorkDir expects.
            var storage = Path.Combine(AppContext.BaseDirectory, "Storage");
            // Records whether the test creates the folder, so cleanup deletes the whole folder
            // only in that case and otherwise just the test's copy.
            var made = !Directory.Exists(storage);
            // A first start: no "dcc" settings yet; the start sets the default folders.
            SELBETROEnviroment.AppConfigSection = new Dictionary<string, AppEnviroment>();
            // The saved settings are removed so that the defaults are written afresh.
            if (File.Exists(apps.Path)) File.Delete(apps.Path);
            // Each TryDefault call fills in one default folder; all three end up in the saved
            // manifest.
            SELBETROEnviroment.TryDefaultWorkDir();
            SELBETROEnviroment.TryDefaultReplaceDir();
            SELBETROEnviroment.TryDefaultCachedDir();
            // A uniquely named file in the default folder, so cleanup never touches anything else
            // that may already be there.
            var copy = Path.Combine(storage, Unique("副本") + ".txt");
            Directory.CreateDirectory(storage);
            File.WriteAllText(copy, "本地");
            var run = new ToolRun();
            AntMainFrm main = null;
            try
            {
                run.Show(() =>
                {
                    main = MainWindow();
                    return new Form { Name = "host" };
                }, () => main.BeginInvoke(new Action(() => ToolRun.Field<ToolStripMenuItem>(main, "btnResetClient").PerformClick())) != null, () => run.Messages.Count == 2, () =>
                {
                    CloseMainWindow(main);
                    return true;
                });
            }
            finally
            {
                // Cleans up before the asserts, so a failed assertion leaves nothing behind.
                if (made) Directory.Delete(storage, true);
                else File.Delete(copy);
            }

            // The manifest as the start saved it; the reset must not have changed it.
            var kept = JsonDocument.Parse(File.ReadAllText(apps.Path)).RootElement;
            Assert.Equal(storage, kept.GetProperty("DCWorkDir").GetString());
            // Exactly three folder settings, listed in ordinal order so the check does not depend
            // on how the file orders them.
            Assert.Equal(new[] { "DCCacheDir", "DCReplaceDir", "DCWorkDir" }, kept.EnumerateObject().Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal("重置成功", run.Messages[1]);
            // The reset emptied the default folder, including the test's copy.
            Assert.False(File.Exists(copy));
        }

        /// <summary>
        /// Adds a file from outside the work folder and pushes it. Listing local files must then
        /// show nothing, and the service must record the file's MD5.
        /// </summary>
        [Fact]
        public void ANewFileAddedAndPushedIsRecordedWithItsMd5AndLeavesNoCopyInTheLocalList()
        {
            var (projectId, _, catalogId) = NewCatalog();
            using var client = new ClientSetup(_service, new MainConfig());
            using var server = AppInitializer.StartModuleServer().Open();
            // The source lies outside the client's work folder, so only the pushed copy can reach
            // the service.
            using var outside = new TestDirectory();
            var source = outside.File(Unique("新图") + ".txt");
            File.WriteAllText(source, "新增");
            var storage = new LocalProjectFileStorage(new UIRequestHandler(null));
            AntMainFrm main = null;
            Task<string> listed = null;
            new ToolRun().Show(() =>
            {
                main = MainWindow();
                return new Form { Name = "host" };
            }, () =>
            {
                // Runs off the UI thread; the result is the listing's raw JSON.
                listed = Task.Run(async () =>
                {
                    await Module("select&type=1&pageId=p1&id=" + catalogId);
                    var added = await storage.AddLocalFile(source, new NewFileDto { AuthType = 1 });
                    Assert.False(added.IsError, added.Message);
                    return await Module("listlocalfiles&id=" + catalogId);
                });
                return true;
            }, () => listed.IsCompleted, () =>
            {
                CloseMainWindow(main);
                return true;
            });

            // The copy pushed from its own folder is not pulled back under its local id.
            Assert.Empty(JsonDocument.Parse(listed.Result).RootElement.GetProperty("Data").EnumerateArray());
            // The search is by the file name without its extension, which is the unique title the
            // service stores.
            var id = _service.Query("WorkProjectFile/WorkProjectFileIndex", new { kw = Path.GetFileNameWithoutExtension(source), catType = 1, projectId, cat = catalogId })
                .GetProperty("Results").EnumerateArray().Single().GetProperty("ID").GetString();
            var record = _service.Query("WorkProjectFile/WorkProjectFileDetail", new { id }).GetProperty("Result");
            using var md5 = System.Security.Cryptography.MD5.Create();
            // The service's digest is compared case-insensitively with a lowercase hex MD5 of the
            // source bytes.
            Assert.Equal(string.Concat(md5.ComputeHash(File.ReadAllBytes(source)).Select(b => b.ToString("x2"))), record.GetProperty("CheckMD5").GetString(), ignoreCase: true);
        }

        [Fact]
        public void AFileModifiedAgainIsDownloadedOntoItsChangedLocalCopy()
        {
            var (_, _, catalogId) = NewCatalog();
            // A text file the service serves with known content.
            var id = _service.NewFile(catalogId, Unique("计算书"), "修改");
            using var recent = new ToolRun.DataFile("Data", "recent.dat");
            // Each request downloads and opens on its own (no task window to reuse).
            using var client = new ClientSetup(_service, new MainConfig { FileOpenTaskType = 0 });
            // Each download is copied into the opened folder, so two copies mean two separate
            // opens.
            var opened = CopyOpenedFiles(client);
            using var server = AppInitializer.StartModuleServer().Open();
            AntMainFrm main = null;
            Task<string> first = null, second = null;
            // The steps are: modify, wait for one copy, overwrite the local copy and modify again,
            // wait for a second copy. Both copies must hold the server's text, so the local change
            // was overwritten by the download.
            new ToolRun().Show(() =>
            {
                main = MainWindow();
                return new Form { Name = "host" };
            }, () => (first = Module("modify&id=" + id)) != null,
            () => first.IsCompleted && Directory.GetFiles(opened).Length == 1, () =>
            {
                // Changed here: the next open downloads the server's copy onto it.
                File.WriteAllText(RecentlyFileManager.Instance.GetCurrentRecentilyFiles().First(f => f.WorkFileId == id).LocalFileName, "本地改动");
                return (second = Module("modify&id=" + id)) != null;
            },
            () => second.IsCompleted && Directory.GetFiles(opened).Length == 2, () =>
            {
                CloseMainWindow(main);
                return true;
            });

            Assert.Equal(new[] { "修改", "修改" }, Directory.GetFiles(opened).Select(File.ReadAllText));
        }

        /// <summary>
        /// Starts the screen annotation for a file from the page, captures the screen, draws a
        /// rectangle, finishes, passes the result box, and reads the annotation back as a PNG data
        /// URI whose pixel on the rectangle is red.
        /// </summary>
        [Fact]
        public void AScreenAnnotatedForAFileIsPassedToThePageAndServedBackAsPng()
        {
            using var client = new ClientSetup(_service, new MainConfig());
            SELBETROEnviroment.AccessToken = new AccessToken(_service.Uid, _service.Jwt);
            using var server = AppInitializer.StartModuleServer().Open();
            // The cache's private dictionary, read by reflection so the image the annotation adds
            // can be found.
            var cache = (System.Collections.IDictionary)ToolRun.Field(DrabeNex.DccApp.Components.Cache.ImageCache.Instance, "_images");
            // A snapshot of the existing keys; afterwards Except leaves exactly the key of the new
            // image.
            var before = cache.Keys.Cast<string>().ToList();
            AntMainFrm main = null;
            DrabeNex.DccApp.Views.EAudit.RFAuditerFrm auditer = null;
            Task<string> audit = null, result = null;
            bool Close(Form form) { form.Close(); return true; }
            // Raises a protected mouse handler with the left button at (x, y), as the annotation
            // canvas receives it.
            bool Mouse(string handler, int x, int y) => ToolRun.Raise(auditer, handler, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            Button Of(Form form, string name) => ToolRun.Field<Button>(form, name);
            // The steps are: request eaudit; find the annotation window and capture; choose the
            // rectangle tool; drag from (100, 100) to (200, 150); wait until undo is possible,
            // meaning a shape exists, and finish; wait until the bitmap is cleared and press the
            // audit button; pass in the drag box; once the cache grows, request the result by the
            // new key; close the drag box.
            new ToolRun().Show(() =>
            {
                main = MainWindow();
                // The dcc view, as the menu opens it for the signed-in user.
                Post(main, "DCCClick");
                return new Form { Name = "host" };
            }, () => (audit = Module("eaudit&id=f-1")) != null,
            () => audit.IsCompleted && (auditer = ToolRun.Window<DrabeNex.DccApp.Views.EAudit.RFAuditerFrm>()) != null && ToolRun.Click(Of(auditer, "btnScreen")),
            () => auditer.AuditBitmap != null && ToolRun.Click(Of(auditer, "btnRectangle")),
            () => Mouse("OnMouseDown", 100, 100) && Mouse("OnMouseMove", 200, 150) && Mouse("OnMouseUp", 200, 150),
            () => auditer.CanUndo() && ToolRun.Click(Of(auditer, "btnFinish")),
            () => auditer.AuditBitmap == null && ToolRun.Click(Of(auditer, "btnAuditer")),
            () => ToolRun.Window<DrabeNex.DccApp.Views.EAudit.RFAuditDragBoxFrm>() is { } box && ToolRun.Click(Of(box, "btnPass")),
            () => cache.Count > before.Count && (result = Module("eauditresult&key=" + cache.Keys.Cast<string>().Except(before).Single())) != null,
            // Hiding a modal window does not end it under Mono, as it does on Windows, and the
            // windows it disabled stay so: it is closed and they are enabled again.
            () => result.IsCompleted && Close(ToolRun.Field<Form>(auditer, "_dragBoxFrm")), () =>
            {
                // Each open form is enabled again before closing, undoing what the still-open
                // modal left behind.
                foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Enabled = true;
                auditer.Close();
                CloseMainWindow(main);
                return true;
            });

            Assert.False(audit.Result.ToObject<AjaxResult>().IsError, audit.Result);
            // The result's Data holds a single entry, and its own Data is the image as a data URI.
            var image = JsonDocument.Parse(result.Result).RootElement.GetProperty("Data").EnumerateArray().Single().GetProperty("Data").GetString();
            Assert.StartsWith("data:image/png;base64,", image);
            // Everything after the first comma is the base64 PNG. The pixel checked next, (100,
            // 125), lies on the rectangle's left edge x = 100, halfway between y = 100 and y =
            // 150.
            using var png = new System.Drawing.Bitmap(new MemoryStream(Convert.FromBase64String(image.Substring(image.IndexOf(',') + 1))));
            // The rectangle drawn on the capture, in the annotation colour.
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), png.GetPixel(100, 125).ToArgb());
        }

        [Fact]
        public void ThePageBringsTheHiddenMainWindowBack()
        {
            using var client = new ClientSetup(_service, new MainConfig());
            using var server = AppInitializer.StartModuleServer().Open();
            AntMainFrm main = null;
            Task<string> active = null;
            // The main window is made but never shown, standing for one hidden to the tray; the
            // next step waits for !Visible before asking the page to bring it back.
            new ToolRun().Show(() =>
            {
                main = MainWindow();
                // Its start-up (Load) ran when it was first shown, before it was hidden to the tray.
                main.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), main, "MainFrm_Load");
                return new Form { Name = "host" };
            }, () => !main.Visible && (active = Module("activewindow")) != null,
            // Shown; it is also asked to maximise, which Xvfb without a window manager ignores.
            () => active.IsCompleted && main.Visible, () =>
            {
                CloseMainWindow(main);
                return true;
            });

            // The request's own answer must not be an error, besides the window now being visible.
            Assert.False(active.Result.ToObject<AjaxResult>().IsError, active.Result);
        }

        /// <summary>
        /// Opens the recent files window from the main window, then opens, exports and removes a
        /// selected file. A removal with nothing selected must be refused with a message, and the
        /// removal must survive a reload.
        /// </summary>
        [Fact]
        public void TheRecentFilesWindowOpensExportsAndRemovesTheSelectedFile()
        {
            using var recent = new ToolRun.DataFile("Data", "recent.dat");
            using var client = new ClientSetup(_service, new MainConfig());
            SELBETROEnviroment.AccessToken = new AccessToken(_service.Uid, _service.Jwt);
            var opened = CopyOpenedFiles(client);
            // Starts from an empty recent list, then adds exactly two files whose text tells them
            // apart.
            RecentlyFileManager.Instance.Reset();
            foreach (var (id, text) in new[] { ("f-1", "说明"), ("f-2", "计算书") })
            {
                File.WriteAllText(client.Work.File(id + ".txt"), text);
                RecentlyFileManager.Instance.TryAddOrUpdate(new WorkProjectFileServerInfo { ID = id, Title = text, Ext = ".txt", LocalFileName = client.Work.File(id + ".txt") });
            }
            // Saved so the window and the later Load read the two entries from the file.
            RecentlyFileManager.Instance.Save();
            var export = client.Work.File("exported.txt");
            AntMainFrm main = null;
            WorkRecentlyFileFrm window = null;
            var run = new ToolRun();
            // The export's save dialog is answered with this path.
            run.FileAnswers.Enqueue(export);
            DataGridView Grid() => ToolRun.Field<DataGridView>(window, "dgv");
            // The row whose id cell shows the file's id is selected, as a user picks what the grid shows.
            bool Select(string id)
            {
                Grid().ClearSelection();
                // Selects only the row whose id cell matches; "none" matches no row, leaving
                // nothing selected.
                foreach (DataGridViewRow row in Grid().Rows) row.Selected = (string)row.Cells["txtId"].Value == id;
                return true;
            }
            bool Click(string button) => ToolRun.Click(ToolRun.Field<Button>(window, button));
            // The steps are: open f-2 and wait for its copy; export it and wait for the success
            // message; remove it and wait for one entry; refresh and wait for one row; remove with
            // no selection and wait for the second message.
            run.Show(() =>
            {
                main = MainWindow();
                Post(main, "RecentlyFile_Click", null, EventArgs.Empty);
                return new Form { Name = "host" };
            }, () => (window = ToolRun.Window<WorkRecentlyFileFrm>()) != null && Grid().Rows.Count == 2 && Select("f-2") && Click("btnOpen"),
            () => File.Exists(Path.Combine(opened, "f-2.txt")) && Click("btnSave"),
            () => run.Messages.Contains("导出成功!") && Click("btnRemove"),
            () => RecentlyFileManager.Instance.Files.Count == 1 && Click("btnRefresh"),
            () => Grid().Rows.Count == 1 && Select("none") && Click("btnRemove"),
            () => run.Messages.Count == 2, () =>
            {
                window.Close();
                CloseMainWindow(main);
                return true;
            });

            // The opened copy and the export both carry f-2's text, so the selected row was the
            // one acted on.
            Assert.Equal("计算书", File.ReadAllText(Path.Combine(opened, "f-2.txt")));
            Assert.Equal("计算书", File.ReadAllText(export));
            Assert.Equal(new[] { "导出成功!", "请选择文件" }, run.Messages);
            // The removal is kept: the list read back holds the other file only.
            RecentlyFileManager.Instance.Load();
            Assert.Equal("f-1", RecentlyFileManager.Instance.Files.Single().WorkFileId);
        }

        /// <summary>
        /// Clears the cache from the menu while the dcc page is open. Clearing the browser's data
        /// fails here and says so, yet the user is still signed out and the sign-in page appears.
        /// </summary>
        [Fact]
        public void ClearingTheCacheSignsOutEvenWhereThePagesBrowserCannotClearItsData()
        {
            using var client = new ClientSetup(_service, new MainConfig());
            SELBETROEnviroment.AccessToken = new AccessToken(_service.Uid, _service.Jwt);
            AntMainFrm main = null;
            var signIn = 0;
            var run = new ToolRun();
            // Waits until the dcc page control exists before clicking, then for three messages:
            // confirmation, failure, done.
            run.Show(() =>
            {
                main = MainWindow();
                // The dcc view, as the menu opens it for the signed-in user.
                Post(main, "DCCClick");
                return new Form { Name = "host" };
            }, () => main.FindWebControl("dcc").Length == 1 && Post(main, "ResetCache_Click", null, EventArgs.Empty),
            () => run.Messages.Count == 3, () =>
            {
                // Counted before the window is disposed, for the assertion that one sign-in page
                // is present.
                signIn = main.FindWebControl("Login").Length;
                CloseMainWindow(main);
                return true;
            });

            // WebView2 is not here: its data cannot be cleared, which is said, and the user is signed out.
            Assert.Equal("删除缓存后需要重新登录，确定？", run.Messages[0]);
            Assert.StartsWith("清理缓存失败", run.Messages[1]);
            Assert.Equal("缓存已清空", run.Messages[2]);
            Assert.Null(SELBETROEnviroment.AccessToken);
            Assert.Equal(1, signIn);
        }

        /// <summary>
        /// Uses the menu to start the local service. First nothing is beside the client, which must
        /// be refused; then the service build is linked beside it and started; then it is stopped,
        /// which logs the user out.
        /// </summary>
        [Fact]
        public void TheLocalServiceIsStartedFromTheMenuOnlyWhenItIsBesideTheClientAndStoppedWithALogout()
        {
            using var client = new ClientSetup(_service, new MainConfig());
            // The service's build in its own folder, linked beside the client as Linux runs it.
            using var build = new TestDirectory();
            // A full copy of the service build, linked beside the client only after the first
            // attempt has been refused.
            ServiceHost.CopyBuild(build.Path);
            // Guards the path beside the client where the link is made, so it is removed
            // afterwards.
            using var service = new ToolRun.DataFile(AppInitializer.ServerName);
            AntMainFrm main = null;
            var signIn = 0;
            var run = new ToolRun();
            bool Menu() => Post(main, "RestartDcc_Click");
            // The label of the menu item tagged RestartDcc, which switches between start and stop.
            string Label() => ((AntdUI.SelectItem)ToolRun.Field<AntdUI.Dropdown>(main, "btnMenus").Items.Cast<object>().Single(i => ((AntdUI.SelectItem)i).Tag as string == "RestartDcc")).Text;
            // The local service's own address (RunServer) answers once it has come up.
            bool Answers()
            {
                // A 2-second timeout keeps a service that is not up yet from holding the step for
                // long.
                using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
                // .Result wraps a refused connection or a timeout in AggregateException, which
                // counts as not answering.
                try { return http.GetAsync("http://127.0.0.1:5248/Home/Login").Result.IsSuccessStatusCode; }
                catch (AggregateException) { return false; }
            }
            // The steps are: menu, wait for two messages (confirmation, not found); link the build
            // and use the menu again; wait for four messages, the stop label and an answering
            // service, then use the menu to stop; wait for six messages. finally kills a service
            // left running by matching the start of /proc/<pid>/cmdline, the path it was started
            // from, against the path beside this client.
            try
            {
                run.Show(() =>
                {
                    main = MainWindow();
                    return new Form { Name = "host" };
                }, Menu,
                () => run.Messages.Count == 2, () =>
                {
                    // A symbolic link, not a copy, so the linked executable still sits with its
                    // build's other files.
                    using (var link = System.Diagnostics.Process.Start("ln", $"-s \"{build.File("DrabeNex.DccService")}\" \"{service.Path}\"")) link.WaitForExit();
                    return Menu();
                },
                () => run.Messages.Count == 4 && Label() == "停止本地服务" && Answers() && Menu(),
                () => run.Messages.Count == 6, () =>
                {
                    signIn = main.FindWebControl("Login").Length;
                    CloseMainWindow(main);
                    return true;
                });
            }
            finally
            {
                // A service a failed step left running: the one started from this client's folder.
                foreach (var process in System.Diagnostics.Process.GetProcessesByName("DrabeNex.DccService"))
                    if (File.ReadAllText($"/proc/{process.Id}/cmdline").StartsWith(service.Path)) process.Kill();
            }

            // Three confirm-and-result pairs, in the order start refused, start, stop.
            Assert.Equal(new[] { "是否确定要启动文控本地服务?", "找不到本地主应用程序，请重新下载客户端", "是否确定要启动文控本地服务?", "文控本地服务启动成功", "是否确定要停止文控本地服务?", "文控本地服务已停止" }, run.Messages);
            // Logged out: the sign-in page stands in the window.
            Assert.Equal(1, signIn);
            // After the stop, the item offers to start the local service again.
            Assert.Equal("开始本地服务", Label());
        }

        /// <summary>
        /// Opens an uploaded PDF in the signing window. Inserting a signature warns while the
        /// signature has no certificate, and again while its certificate is untrusted. Once it is
        /// trusted, the signature is dragged to the page's middle and the PDF is saved and
        /// uploaded. The drawn marks must lie right of and below the middle, and the downloaded
        /// file must stay unchanged.
        /// </summary>
        [Fact]
        public void APdfIsSignedWithTheUsersSignatureOnlyOnceItsCertificateIsTrustedWhereTheSignatureIsDragged()
        {
            var (_, _, catalogId) = NewCatalog();
            byte[] pdf;
            using (var document = new PdfSharp.Pdf.PdfDocument())
            using (var stream = new MemoryStream())
            {
                // A one-page document with a black rectangle, so the page has content to compare
                // renderings against.
                using (var g = PdfSharp.Drawing.XGraphics.FromPdfPage(document.AddPage())) g.DrawRectangle(PdfSharp.Drawing.XPens.Black, 20, 20, 100, 50);
                document.Save(stream, false);
                pdf = stream.ToArray();
            }
            var title = Unique("图纸");
            // Uploaded as a PDF, so the esign module opens it in the signer.
            var id = _service.NewFile(catalogId, title, pdf, ".pdf", "application/pdf");
            // Guards the user's saved signature file, which the pad and the later re-save write.
            using var signature = new ToolRun.DataFile("Data", "user.esign");
            using var client = new ClientSetup(_service, new MainConfig());
            var cache = client.Work.File("cache");
            Directory.CreateDirectory(cache);
            // The signed copy is also written to this cache folder, checked after the run.
            SELBETROEnviroment.GetAppConfig("dcc")["DCCacheDir"] = cache;
            using var server = AppInitializer.StartModuleServer().Open();

            // The user's certificate: its key in a file, its certificate in the personal store
            // (Mono's store keeps no private keys) and, later, trusted (cert-sync, Mono's way).
            void Run(string program, string arguments)
            {
                using var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                // Fails with the program's combined output when it exits non-zero.
                Assert.True(process.ExitCode == 0, program + ": " + output);
            }
            string Key(string name) => client.Work.File(name);
            // A self-signed certificate with a 2048-bit RSA key, valid 2 days; -nodes leaves the
            // key unencrypted.
            Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout {Key("key.pem")} -out {Key("cert.pem")} -days 2 -subj /CN={Unique("签名人")}");
            // Bundled as PKCS#12 with an empty password and SHA1/3DES algorithms, the form loaded
            // on the next line.
            Run("openssl", $"pkcs12 -export -in {Key("cert.pem")} -inkey {Key("key.pem")} -out {Key("cert.pfx")} -passout pass: -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            // Exportable, so the public part below can be taken from it and it can be passed to
            // SaveSignature.
            var certificate = new X509Certificate2(Key("cert.pfx"), "", X509KeyStorageFlags.Exportable);
            // The certificate without its key, which is what goes into the stores.
            var publicPart = new X509Certificate2(certificate.Export(X509ContentType.Cert));
            void InStore(StoreName name, bool add)
            {
                using var store = new X509Store(name, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                // Removal in finally goes through the same helper, for both stores the certificate
                // may be in.
                if (add) store.Add(publicPart); else store.Remove(publicPart);
            }
            // Set once cert-sync has run, so cleanup looks for its files only then.
            var trusted = false;

            AntMainFrm main = null;
            ESignDeelFrm signer = null;
            Task<string> open = null;
            PictureBox picture = null;
            string pulled = null;
            var export = client.Work.File("signed.pdf");
            var run = new ToolRun();
            // The save dialog behind btnSave is answered with this path.
            run.FileAnswers.Enqueue(export);
            bool Click(string button) => ToolRun.Click(ToolRun.Field<Button>(signer, button));
            // A prefix match, because the failure warning may carry more text after the part
            // checked.
            bool Told(string text) => run.Messages.Any(m => m.StartsWith(text));
            try
            {
                // The steps are: request esign; wait for the signer with its document and insert;
                // draw on the pad and save; insert again and wait for the first warning; re-save
                // the signature with the certificate, add it to the personal store, insert and
                // wait for a second warning; trust it with cert-sync and insert; drag the
                // signature; save; sign and upload; record the file path.
                run.Show(() =>
                {
                    main = MainWindow();
                    return new Form { Name = "host" };
                }, () => (open = Module("esign&id=" + id)) != null,
                () => (signer = ToolRun.Window<ESignDeelFrm>()) != null && ToolRun.Field<PdfiumViewer.PdfViewer>(signer, "pdfViewer").Document != null && Click("btnInsertEsign"),
                // No signature yet: one is written on the pad and saved without a certificate.
                () => ToolRun.Window<ESignFrm>() is { } pad && ToolRun.Raise(ToolRun.Field<Control>(pad, "pad"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 20, 20, 0))
                    && ToolRun.Raise(ToolRun.Field<Control>(pad, "pad"), "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 300, 150, 0))
                    && ToolRun.Click(pad.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "保存")),
                () => Told("签名已保存") && ToolRun.Window<ESignFrm>() == null && Click("btnInsertEsign"),
                () => Told("警告: 签章验证失败"), () =>
                {
                    // The image drawn on the pad is loaded back and saved with the certificate, so
                    // only the certificate changes.
                    using (var image = new Bitmap(new MemoryStream(SignatureManager.LoadSignature(signature.Path).ImageData)))
                        SignatureManager.SaveSignature(image, signature.Path, certificate);
                    InStore(StoreName.My, true);
                    return Click("btnInsertEsign");
                },
                () => run.Messages.Count(m => m == "警告: 签章验证失败") == 2, () =>
                {
                    // The certificate is trusted only now, so the warning before it shows the
                    // certificate present but not yet trusted.
                    Run("cert-sync", "--user " + Key("cert.pem"));
                    trusted = true;
                    return Click("btnInsertEsign");
                },
                () => (picture = ToolRun.Field<PictureBox>(signer, "movablePictureBox")).Image != null, () =>
                {
                    // Dragged from the panel's corner to the middle of the page shown.
                    var renderer = ToolRun.Field<PdfiumViewer.PdfViewer>(signer, "pdfViewer").Renderer;
                    var page = renderer.PageBounds;
                    // The page's centre in the viewer's coordinates, taken through screen
                    // coordinates into the picture's parent. For a page at X 10 and 600 wide, the
                    // centre's X is 310.
                    var middle = picture.Parent.PointToClient(renderer.PointToScreen(new Point(page.X + page.Width / 2, page.Y + page.Height / 2)));
                    // Pressed at the picture's (0, 0) and moved by the centre's offset from the
                    // picture's position, so the picture's top-left corner lands on the page's
                    // centre.
                    return ToolRun.Raise(picture, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0))
                        && ToolRun.Raise(picture, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, middle.X - picture.Left, middle.Y - picture.Top, 0))
                        && ToolRun.Raise(picture, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                },
                () => picture.Left > 0 && Click("btnSave"),
                () => run.Messages.Count(m => m == "签章成功！") == 1 && Click("btnSignAndUpload"),
                () => run.Messages.Count(m => m == "签章成功！") == 2, () =>
                {
                    // The path of the downloaded file the signer opened, compared with the
                    // original afterwards.
                    pulled = ToolRun.Field<string>(signer, "_filePath");
                    signer.Close();
                    CloseMainWindow(main);
                    return true;
                });
            }
            finally
            {
                // Runs even on failure, so the test certificate does not stay in either store.
                InStore(StoreName.My, false);
                InStore(StoreName.Root, false);
                // cert-sync also writes the certificate under its subject hash for Mono's TLS.
                if (trusted)
                    foreach (var file in Directory.GetFiles(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "new-certs", "Trust")))
                        if (new X509Certificate2(file).Thumbprint == certificate.Thumbprint) File.Delete(file);
            }

            // The first two messages are saving the signature and the first warning.
            Assert.False(open.Result.ToObject<AjaxResult>().IsError, open.Result);
            Assert.Equal(new[] { "签名已保存", "警告: 签章验证失败" }, run.Messages.Take(2));
            // The signature drawn on the page from its middle to the right and down; the copy in
            // the cache folder too; the downloaded file is left as it was.
            using var original = (Bitmap)PdfiumViewer.PdfDocument.Load(pulled).Render(0, 72);
            // The downloaded file still holds the uploaded bytes exactly; the signature went only
            // into the copies.
            Assert.Equal(pdf, File.ReadAllBytes(pulled));
            // Both signed copies, the export and the cache folder's copy named after the
            // downloaded file, are rendered and compared with the original.
            foreach (var signed in new[] { export, Path.Combine(cache, Path.GetFileName(pulled)) })
            {
                // Page 0 rendered at 72 dpi, the same as the original.
                using var page = (Bitmap)PdfiumViewer.PdfDocument.Load(signed).Render(0, 72);
                // Every pixel that differs from the unsigned rendering.
                var changed = (from x in Enumerable.Range(0, page.Width) from y in Enumerable.Range(0, page.Height)
                               where page.GetPixel(x, y) != original.GetPixel(x, y) select new Point(x, y)).ToList();
                Assert.NotEmpty(changed);
                // Each change must lie right of and below the centre, allowing 2 pixels: for a
                // page 595 pixels wide, x must be at least 295.
                Assert.All(changed, p => Assert.True(p.X >= page.Width / 2 - 2 && p.Y >= page.Height / 2 - 2, $"{p} on {page.Size}"));
            }
        }

        [Fact]
        public void AnAppTheServerListsIsOpenedInItsOwnWindowAndClosedFromThePage()
        {
            // Unique id and name, so the app is new on the shared service.
            var (appId, appName) = (Unique("app"), Unique("应用"));
            // Registered (without a group) and enabled in the admin portal.
            JsonElement Admin(string path, Dictionary<string, string> fields)
            {
                // Posts form fields with the identity headers and fails the test when the answer
                // is flagged IsError.
                using var http = new HttpClient();
                var form = new FormUrlEncodedContent(fields);
                form.Headers.Add("uid", _service.Uid);
                form.Headers.Add("jwt", _service.Jwt);
                var json = JsonDocument.Parse(http.PostAsync(_service.Address + path, form).Result.Content.ReadAsStringAsync().Result).RootElement;
                Assert.False(json.GetProperty("IsError").GetBoolean(), json.ToString());
                return json.GetProperty("Data").Clone();
            }
            // Registers the app with a base URL and home page; the app id ties the page's requests
            // to it.
            Admin("/Infrastructure/_AppInfo", new Dictionary<string, string> { ["AppName"] = appName, ["AppDesc"] = "测试应用", ["AppID"] = appId, ["BaseUrl"] = "/Apps/" + appId, ["HomePage"] = "/index.html" });
            var id = Admin("/OS/GetAppByAppId?appId=" + appId, new Dictionary<string, string>()).GetProperty("ID").GetString();
            // Status 1 is set on the registered app, after which it can be opened.
            Admin("/Infrastructure/_AppStatus", new Dictionary<string, string> { ["id"] = id, ["status"] = "1" });
            using var client = new ClientSetup(_service, new MainConfig());
            using var server = AppInitializer.StartModuleServer().Open();
            Task<string> open = null, close = null, again = null, unknown = null;
            // The steps are: open and record the window's title; close and wait for the window to
            // go; close again; open an app id the server does not list. ToolRun expects
            // EntryPointNotFoundException, which the window's web control raises.
            string title = null;
            // The app window's WebView2 control paints through user32, which Mono does not have.
            new ToolRun { Expected = e => e is EntryPointNotFoundException }.Show(ModuleHost, () => (open = Module("openapp&appid=" + appId)) != null,
                () => open.IsCompleted && ToolRun.Window<AppHostFrm>() is { } window && (title = window.Text) != null,
                () => (close = Module("closeapp&appid=" + appId)) != null,
                () => close.IsCompleted && ToolRun.Window<AppHostFrm>() == null && (again = Module("closeapp&appid=" + appId)) != null,
                () => again.IsCompleted && (unknown = Module("openapp&appid=" + Unique("none"))) != null,
                () => unknown.IsCompleted);

            Assert.False(open.Result.ToObject<AjaxResult>().IsError, open.Result);
            Assert.Equal(appName, title);
            Assert.False(close.Result.ToObject<AjaxResult>().IsError, close.Result);
            // A second close finds no open app and says so.
            Assert.Equal("应用未打开", again.Result.ToObject<AjaxResult>().Message);
            // An id the server does not list is refused as not installed.
            Assert.Equal("应用未安装!", unknown.Result.ToObject<AjaxResult>().Message);
        }

        /// <summary>
        /// Reads the enterprise settings window twice: once with the server up, then with it
        /// unreachable, where the last known address must be shown.
        /// </summary>
        [Fact]
        public void TheEnterpriseSettingsShowTheServerAsItDescribesItselfOrTheLastKnownWhenItIsDown()
        {
            using var client = new ClientSetup(_service, new MainConfig());
            // Shows the settings window once and returns its rows, keyed by label and mapped to
            // their value column.
            Dictionary<string, string> Shown()
            {
                DrabeNex.DccApp.Views.ConsoleForm window = null;
                Dictionary<string, string> rows = null;
                new ToolRun().Show(() => window = new DrabeNex.DccApp.Views.ConsoleForm { Name = "console" }, () =>
                {
                    // Grouped by label and taking the first row of each, so a repeated label
                    // cannot make ToDictionary throw.
                    rows = window.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>()
                        .GroupBy(i => i.Text).ToDictionary(g => g.Key, g => g.First().SubItems[1].Text);
                    return true;
                });
                return rows;
            }

            var up = Shown();
            // The status row, the server address and the system name the service reported to
            // CheckOS.
            Assert.Equal(("正常", _service.Address, SELBETROEnviroment.CurrentOS.Name), (up["状态"], up["服务器标识"], up["系统名称"]));
            // A port with nothing listening, so the second view cannot reach the server.
            SELBETROEnviroment.MainConfig.RFServerUri = "http://127.0.0.1:" + LoopbackPort.Free();
            var down = Shown();
            // The status row reports the failed connection, and the identity row still shows the
            // fixture's address from before.
            Assert.Equal(("无法连接（显示上次的信息）", _service.Address), (down["状态"], down["服务器标识"]));
        }
    }
}

/*
 * Drives kernel modules of the service over HTTP: project setup and initialisation, system user
 * administration, per-user file listing and download, and the authorization gate. Every test in
 * the class shares one fixture instance, signed in as the seeded admin, so records are named
 * through Unique and found again by name. Admin calls go through Query, and replies are checked
 * with Ok or Refused. IdNamed turns a list reply back into an ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Authorization.Token;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Utility;
using Xunit;
using static DrabeNex.Dcc.Tests.Service.ServiceReplies;

namespace DrabeNex.Dcc.Tests.Service
{
    /// <summary>One service for the kernel module tests, signed in as the seeded admin.</summary>
    public sealed class KernelModuleService : AdminService { }

    /// <summary>The kernel modules of ProjectAdmin, reached by name through OS/Query, QueryAnon and QueryDownload.</summary>
    public class KernelModuleTests : IClassFixture<KernelModuleService>
    {
        /// <summary>
        /// Kept for Host, which supplies the data folder and anonymous clients, and for AdminId,
        /// not only for the admin client.
        /// </summary>
        private readonly KernelModuleService _service;
        private readonly HttpClient _admin;

        public KernelModuleTests(KernelModuleService service)
        {
            _service = service;
            _admin = service.Admin;
        }

        /// <summary>
        /// Every admin call here goes through this; body stays null for methods that take no
        /// arguments.
        /// </summary>
        private Task<JsonElement> Query(string ma, object body = null) => Call(_admin, ma, body);

        /// <summary>
        /// First with a StartsWith match throws InvalidOperationException when no Name begins with
        /// name, and returns the earliest item if several do. Each item scanned before the match
        /// must carry a string Name.
        /// </summary>
        private static string IdNamed(JsonElement items, string name) =>
            items.EnumerateArray().First(i => i.GetProperty("Name").GetString().StartsWith(name)).GetProperty("ID").GetString();

        [Fact]
        public async Task AProjectWithATeamUserIsCreatedReadBackAndInitialised()
        {
            var typeName = Unique("类型");
            var groupName = Unique("项目组");
            var projectName = Unique("项目");
            // The project save refers to its type and group by ID, so both exist first. Their IDs
            // are read back from the select lists, which are bare arrays.
            Ok(await Query("WorkProject/WorkProjectTypeSave", new { Name = typeName, Tag = "GC", Sort = 1 }));
            Ok(await Query("WorkProject/WorkProjectGroupSave", new { Name = groupName, Sort = 1 }));
            var typeId = IdNamed(Ok(await Query("WorkProject/WorkProjectTypeSelect")), typeName);
            var groupId = IdNamed(Ok(await Query("WorkProject/WorkProjectGroupSelect")), groupName);

            var admin = _service.AdminId;
            // The admin is both manager and member, and Checkers and Auditors are empty; the
            // detail reply returns managers as a Managers array.
            Ok(await Query("WorkProject/WorkProjectSave", new
            {
                Name = projectName, WorkProjectType = typeId, WorkProjectGroup = groupId, Year = 2025, Status = 2,
                Manager = admin, Members = admin, Checkers = "", Auditors = ""
            }));
            // Unlike the select lists, the index is filtered by kw and its rows sit under Results.
            var projectId = IdNamed(Ok(await Query("WorkProject/WorkProjectIndex", new { kw = projectName })).GetProperty("Results"), projectName);

            var detail = Ok(await Query("WorkProject/WorkProjectDetail", new { id = projectId }));
            Assert.Equal((projectName, typeId, groupId), (detail.GetProperty("Name").GetString(), detail.GetProperty("WorkProjectType").GetString(), detail.GetProperty("WorkProjectGroup").GetString()));
            Assert.Equal(new[] { admin }, detail.GetProperty("Members").EnumerateArray().Select(e => e.GetString()));
            Assert.Equal(new[] { admin }, detail.GetProperty("Managers").EnumerateArray().Select(e => e.GetString()));
            // The team must hold exactly one user, the seeded admin; Single throws otherwise.
            var team = Ok(await Query("WorkProject/ProjectUsers", new { projectId }));
            Assert.Equal("超级管理员", team.EnumerateArray().Single().GetProperty("Name").GetString());

            // Initialising publishes the files of a folder into the storage folder of the file settings.
            var root = Path.Combine(_service.Host.Folder, Unique("dcc"));
            var source = Directory.CreateDirectory(Path.Combine(root, "source")).FullName;
            File.WriteAllText(Path.Combine(source, "图纸.txt"), "v1");
            // Init publishes into StorageDir, so the file settings must point at these folders
            // before WorkProjectInit runs.
            Ok(await Query("WorkProjectFile/WorkProjectFileSettingSave", new { TempDir = Path.Combine(root, "temp"), StorageDir = Path.Combine(root, "storage") }));
            var message = Ok(await Query("WorkProject/WorkProjectInit", new { ProjectID = projectId, InitPath = source }));
            Assert.Contains("初始化发布1个文件", message.GetProperty("Content").GetString());
            // Exactly one file may land anywhere under storage, subfolders included.
            Assert.Single(Directory.GetFiles(Path.Combine(root, "storage"), "*", SearchOption.AllDirectories));
            var log = Ok(await Query("WorkProject/WorkProjectLastInitLog", new { projectId }));
            Assert.Equal(source, log.GetProperty("InitPath").GetString());
            // The ID of the init reply is a message that locates back to its project.
            var located = Ok(await Query("WorkProject/MessageLocateToProject", new { id = message.GetProperty("ID").GetString() }));
            Assert.Equal(projectId, located.GetProperty("ProjectID").GetString());
            // The published file records the file's length, type and MD5 (of "v1").
            var rootCatalog = Ok(await Query("WorkProjectFile/CatalogIndex", new { projectID = projectId })).EnumerateArray().Single().GetProperty("ID").GetString();
            var fileId = Ok(await Query("WorkProjectFile/WorkProjectFileIndex", new { catType = 4, projectId, cat = rootCatalog })).GetProperty("Results")[0].GetProperty("ID").GetString();
            var file = Ok(await Query("WorkProjectFile/WorkProjectFileDetail", new { id = fileId })).GetProperty("Result");
            // Length 2 is the byte count of "v1", since File.WriteAllText writes UTF-8 without a
            // byte-order mark.
            Assert.Equal((2L, "text/plain", "6654c734ccab8f440ff0825eb443dc7f"), (file.GetProperty("Length").GetInt64(), file.GetProperty("MimeType").GetString(), file.GetProperty("CheckMD5").GetString()));

            // A network share with domain credentials needs Windows' LogonUser: elsewhere it is refused cleanly.
            if (!OperatingSystem.IsWindows())
            {
                // This refusal is checked only on non-Windows hosts.
                Refused(await Query("WorkProject/WorkProjectInit", new { ProjectID = projectId, InitPath = "//server/share", Domain = "CORP", User = "u", Password = "p" }), "仅支持Windows");
            }
        }

        [Fact]
        public async Task ASystemUserIsAddedModifiedAndHasItsPasswordReset()
        {
            var login = Unique("u");
            Ok(await Query("SystemManage/SysuserAdd", new { LoginName = login, JobNumber = Unique("J"), Password = "pw123456", DisplayName = "张三", appId = "dcc" }));
            // The kw search must match exactly one row, so the unique login keeps other users out.
            var row = Ok(await Query("SystemManage/SysuserIndex", new { appId = "dcc", kw = login })).GetProperty("Results").EnumerateArray().Single();
            var id = row.GetProperty("ID").GetString();
            var jobNumber = row.GetProperty("JobNumber").GetString();

            // The modify call is sent the existing login and job number along with the changed
            // DisplayName and Status.
            Ok(await Query("SystemManage/SysuserMod", new { ID = id, LoginName = login, JobNumber = jobNumber, DisplayName = "张三丰", Status = 1, appId = "dcc" }));
            var detail = Ok(await Query("SystemManage/SysuserDetail", new { id, appId = "dcc" }));
            Assert.Equal(("张三丰", 1), (detail.GetProperty("DisplayName").GetString(), detail.GetProperty("Status").GetInt32()));

            var reset = await Query("SystemManage/SysuserResetPassword", new { ID = id });
            Ok(reset);
            // The new password is the text after the last full-width colon in Message; a message
            // ending in "：abc123" yields "abc123".
            var password = reset.GetProperty("Message").GetString().Split('：').Last();
            // Signing in with that password proves the reset took effect.
            var (user, _, signIn) = await SignInTests.SignIn(_service.Host, login, password);
            Assert.False(signIn.GetProperty("IsError").GetBoolean(), signIn.ToString());
            // The signed-in client is disposed once the current-user check is done.
            using (user)
            {
                Assert.Equal(login, Ok(await Call(user, "SystemManage/AppCurrentUser")).GetProperty("LoginName").GetString());
            }
        }

        [Fact]
        public async Task AUserFileIsListedAndDownloaded()
        {
            // The file is written straight to disk under MyStorages/<admin id>/data, which
            // bypasses the API. WriteAllText throws if that folder does not exist.
            Assert.Contains("data", Ok(await Query("UserFile/GetUserCatalogs")).EnumerateArray().Select(e => e.GetString()));
            File.WriteAllText(Path.Combine(_service.Host.Folder, "MyStorages", _service.AdminId, "data", "说明.txt"), "我的文件");

            var files = Ok(await Query("UserFile/GetUserFiles", new { name = "data" })).GetProperty("Results");
            Assert.Contains("说明.txt", files.EnumerateArray().Select(f => f.GetProperty("Name").GetString()));

            // A raw request through the QueryDownload endpoint keeps the reply as file bytes
            // rather than JSON.
            var download = await _admin.SendAsync(Request("QueryDownload", "UserFile/DownloadUserFiles", new { name = "data", fileName = "说明.txt", down = true }));
            Assert.Equal("application/octet-stream", download.Content.Headers.ContentType?.MediaType);
            Assert.Equal("我的文件", await download.Content.ReadAsStringAsync());
            // A missing file through the same endpoint comes back as a refusal, not an empty
            // download.
            Refused(await Call(_admin, "UserFile/DownloadUserFiles", new { name = "data", fileName = "无此文件.txt", down = true }, "QueryDownload"), "未找到当前文件");
        }

        [Fact]
        public async Task AttributedMethodsRefuseAnonymousCallsAndUserTypesTheyDoNotList()
        {
            using var anonymous = _service.Host.CreateClient();
            // Through QueryAnon, an attributed method is refused in the reply body.
            Refused(await Call(anonymous, "WorkProject/WorkProjectTypeSelect", endpoint: "QueryAnon"), "授权不正确");
            // An unattributed method runs without a session and checks for one itself.
            Refused(await Call(anonymous, "UserFile/DownloadUserFiles", new { name = "data", fileName = "x.txt" }, "QueryAnon"), "当前用户标识获取失败");
            // The Query endpoint with no credentials fails at HTTP level with 401 instead.
            Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.SendAsync(Request("Query", "WorkProject/WorkProjectTypeSelect", null))).StatusCode);

            // A valid session whose user type (5) is none of User, Admin, SupperAdmin.
            var host = File.ReadAllText(Path.Combine(_service.Host.Folder, "Config", "Data", "main.el")).ToObject<TokenHost>();
            // Status 1 and a current Time leave UserType 5 as the only reason for refusal.
            var session = new Session { UserId = "u-test", Username = "tester", ClientId = "7", Status = 1, Timeout = 60, Time = FormatUtility.DateTimeToInt(DateTime.Now), UserType = new List<int> { 5 } };
            var request = Request("Query", "WorkProject/WorkProjectTypeSelect", null);
            // The uid header carries the same user ID as the session inside the token.
            request.Headers.Add("uid", "u-test");
            request.Headers.Add("jwt", new TokenGenerator(host, EncryptionMode.RSA).GetToken(session));
            var response = await anonymous.SendAsync(request);
            // The token passes authentication, so the status is 200 and the refusal shows only in
            // the body.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Refused(JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement, "授权不正确");
        }
    }
}

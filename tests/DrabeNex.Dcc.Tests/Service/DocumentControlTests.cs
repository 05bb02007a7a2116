/*
 * Runs the document-control and costing workflows against the kernel-module service, calling them
 * as the desktop client does. JSON bodies go through Query or Call, file bytes come back through
 * QueryDownload, and uploads are multipart posts to the upload endpoints. NewProjectAndCatalog
 * sets the storage folders under the host folder and creates a type, a group, and a project with
 * check and audit steps staffed only by the admin. It then adds a catalog under that project's
 * root, and NewFile registers a chunked upload into that catalog. The tests follow a file through
 * check-out, check-in, approval, publishing, export and backup. They also cover a returned
 * approval, access refusal, encrypted check-outs, and costing plans, logs, charts and a
 * third-party sync served by a local HttpListener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using DrabeNex.DccService.KernelModules.Project.Core;
using MiniExcelLibs;
using DrabeNex.Dcc.Tests.Core;
using Xunit;
using static DrabeNex.Dcc.Tests.Service.ServiceReplies;

namespace DrabeNex.Dcc.Tests.Service
{
    /// <summary>
    /// Document control (Admin.WorkProjectFile) and costing (Admin.WorkProjectCosting) through the
    /// running service, in the desktop client's own call forms: JSON bodies to OS/Query, file
    /// streams from OS/QueryDownload, multipart uploads to /Upload/UploadChunk.
    /// </summary>
    public class DocumentControlTests : IClassFixture<KernelModuleService>
    {
        private readonly KernelModuleService _service;
        private readonly HttpClient _admin;

        public DocumentControlTests(KernelModuleService service)
        {
            _service = service;
            _admin = service.Admin;
        }

        /// <summary>
        /// ma names the module action, for example WorkProjectFile/WorkProjectFileDetail; the body
        /// is optional.
        /// </summary>
        private Task<JsonElement> Query(string ma, object body = null) => Call(_admin, ma, body);

        private async Task<byte[]> Download(string ma, object body, HttpClient client = null)
        {
            // The request form is the same as Query's, but it is sent to QueryDownload.
            var response = await (client ?? _admin).SendAsync(Request("QueryDownload", ma, body));
            // Insisting on an octet-stream reply means a JSON refusal fails here, instead of being
            // compared as file bytes.
            Assert.Equal("application/octet-stream", response.Content.Headers.ContentType?.MediaType);
            return await response.Content.ReadAsByteArrayAsync();
        }

        /// <summary>
        /// The lower-case hex form sent in the md5 fields and in CheckMD5.
        /// </summary>
        private static string Md5(byte[] bytes) => Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();

        /// <summary>
        /// Everything is stored under the host's own folder.
        /// </summary>
        private string Root => Path.Combine(_service.Host.Folder, "dcc");

        /// <summary>The file settings (shared by the whole service), a project with check and audit steps, and a catalog under its root.</summary>
        private async Task<(string ProjectId, string Code, string Name, string CatalogId)> NewProjectAndCatalog()
        {
            // The whole service shares these settings, so each call writes the same folders again.
            // Temp, storage and backup each get a subfolder of Root.
            Ok(await Query("WorkProjectFile/WorkProjectFileSettingSave", new { TempDir = Path.Combine(Root, "temp"), StorageDir = Path.Combine(Root, "storage"), PlaceonPath = Path.Combine(Root, "back"), Encryption = 1, Version = 1 }));
            // Reading StorageDir back confirms the save.
            Assert.Equal(Path.Combine(Root, "storage"), Ok(await Query("WorkProjectFile/WorkProjectFileSettingIndex")).GetProperty("StorageDir").GetString());
            var typeName = Unique("类型");
            var groupName = Unique("组");
            var name = Unique("项目");
            Ok(await Query("WorkProject/WorkProjectTypeSave", new { Name = typeName, Tag = "DC", Sort = 1 }));
            Ok(await Query("WorkProject/WorkProjectGroupSave", new { Name = groupName, Sort = 1 }));
            // Returns the ID of the first item whose Name starts with the given unique name.
            string IdOf(JsonElement items, string prefix) => items.EnumerateArray().First(i => i.GetProperty("Name").GetString().StartsWith(prefix)).GetProperty("ID").GetString();
            var admin = _service.AdminId;
            // IsCheck and IsAudit give the project check and audit steps. The admin fills every
            // role, so the same client can act at each step.
            Ok(await Query("WorkProject/WorkProjectSave", new
            {
                Name = name, WorkProjectType = IdOf(Ok(await Query("WorkProject/WorkProjectTypeSelect")), typeName),
                WorkProjectGroup = IdOf(Ok(await Query("WorkProject/WorkProjectGroupSelect")), groupName),
                Year = 2025, Status = 2, IsCheck = true, IsAudit = true, Manager = admin, Members = admin, Checkers = admin, Auditors = admin
            }));
            // The project is found by its unique name; its Code later prefixes the file serial
            // numbers.
            var project = Ok(await Query("WorkProject/WorkProjectIndex", new { kw = name })).GetProperty("Results").EnumerateArray().Single();
            var projectId = project.GetProperty("ID").GetString();
            // A new project has exactly one root catalog, and the test catalog is made under it.
            var root = Ok(await Query("WorkProjectFile/CatalogIndex", new { projectID = projectId })).EnumerateArray().Single().GetProperty("ID").GetString();
            // The client's WorkProjectFileCategorySave body: {Name, ProjectID, ParentID}; it needs Data back.
            var catalog = Ok(await Query("WorkProjectFile/WorkProjectFileCategorySave", new { Name = "图纸", ProjectID = projectId, ParentID = root }));
            return (projectId, project.GetProperty("Code").GetString(), name, catalog.GetProperty("ID").GetString());
        }

        /// <summary>Uploads in two chunks (field chunk) and merges them; returns the merged file's savePath.</summary>
        private async Task<string> UploadInChunks(byte[] content)
        {
            var md5 = Md5(content);
            // Splits the content at the middle, so 10 bytes become chunk 0 with bytes 0–4 and
            // chunk 1 with bytes 5–9.
            var half = content.Length / 2;
            foreach (var (chunk, part) in new[] { (0, content[..half]), (1, content[half..]) })
            {
                // Both chunks carry the whole file's MD5 under the id f1.
                using var form = new MultipartFormDataContent { { new StringContent("f1"), "id" }, { new StringContent(md5), "f1md5" }, { new StringContent(chunk.ToString()), "chunk" }, { new ByteArrayContent(part), "file", "drawing.txt" } };
                // A chunked flag of true confirms that each part was stored as a chunk.
                Assert.True(Ok(await Read(await _admin.PostAsync("/Upload/UploadChunk", form))).GetProperty("chunked").GetBoolean());
            }
            // The merge names the chunks by that same MD5, passed as guid, and gives the merged
            // file the .txt extension.
            var merged = await _admin.PostAsync("/Upload/MergeChunk", new FormUrlEncodedContent(new Dictionary<string, string> { ["guid"] = md5, ["ext"] = ".txt" }));
            return Ok(await Read(merged)).GetProperty("savePath").GetString();
        }

        /// <summary>Uploads as the client's FileUploadService does: one part "file", fields id and {id}md5.</summary>
        private async Task<JsonElement> UploadWhole(string id, byte[] content)
        {
            // The md5 field's name is the id with md5 appended; for the file id 42 it would be
            // 42md5.
            using var form = new MultipartFormDataContent { { new ByteArrayContent(content), "file", "drawing.txt" }, { new StringContent(id), "id" }, { new StringContent(Md5(content)), id + "md5" } };
            // The reply gives the ext and savePath used when the file is signed in.
            return Ok(await Read(await _admin.PostAsync("/Upload/UploadChunk", form)));
        }

        /// <summary>A project, a catalog and one file registered through WorkProjectFileUpload after a chunked upload.</summary>
        private async Task<(string ProjectId, string Code, string Name, string FileId, string Title, byte[] Content)> NewFile()
        {
            var (projectId, code, name, catalogId) = await NewProjectAndCatalog();
            // The GUID makes the content, and so its MD5, different on each call.
            var content = Encoding.UTF8.GetBytes("第一版：" + Guid.NewGuid());
            var savePath = await UploadInChunks(content);
            var title = Unique("图纸说明");
            // The client sends Files as the JSON text of its WorkFileSubmitInfo list.
            var files = JsonSerializer.Serialize(new[] { new { CatID = catalogId, Title = title, Ext = ".txt", CheckMD5 = Md5(content), MimeType = "text/plain", AuthType = 0, Length = content.Length, SavePath = savePath, Description = "说明" } });
            // The reply is the list of new file ids, one per submitted entry; here there is
            // exactly one.
            var ids = Ok(await Query("WorkProjectFile/WorkProjectFileUpload", new { Category = catalogId, AuthType = 0, Files = files }));
            return (projectId, code, name, ids.EnumerateArray().Single().GetString(), title, content);
        }

        [Fact]
        public async Task AFileGoesThroughTheClientsLifeCycleFromUploadToPublishAndExport()
        {
            var (projectId, code, projectName, id, title, v1) = await NewFile();

            // Detail as the client reads it (Data.Result), with the serial number from FileSNSeed.
            var file = Ok(await Query("WorkProjectFile/WorkProjectFileDetail", new { id })).GetProperty("Result");
            // A new file starts at Version 1 within BigVersion 0.
            Assert.Equal((title, ".txt", 1, 0), (file.GetProperty("Title").GetString(), file.GetProperty("Ext").GetString(), file.GetProperty("Version").GetInt32(), file.GetProperty("BigVersion").GetInt32()));
            // SerialCode is the project code followed by a four-digit count; as the project's
            // first file this one gets 0001.
            Assert.Equal(code + "0001", file.GetProperty("SerialCode").GetString());

            // Check-out: the existence check, then the stream through QueryDownload.
            Ok(await Query("WorkProjectFile/FileCheckDownload", new { id, down = false }));
            // With down true, the same action returns the file stream instead of the check.
            Assert.Equal(v1, await Download("WorkProjectFile/FileCheckDownload", new { id, down = true }));

            // A changed file is checked in: upload, then WorkProjectFileSign with the upload's savePath.
            var v2 = Encoding.UTF8.GetBytes("第二版");
            var upload = await UploadWhole(id, v2);
            // LastSignTime goes back unchanged from the detail, together with the new upload's
            // savePath and MD5.
            Ok(await Query("WorkProjectFile/WorkProjectFileSign", new
            {
                ID = id, CatID = file.GetProperty("CatID").GetString(), Title = title, Ext = upload.GetProperty("ext").GetString(), CheckMD5 = Md5(v2), MimeType = "text/plain",
                Length = v2.Length, SavePath = upload.GetProperty("savePath").GetString(), LastSignTime = file.GetProperty("LastSignTime").GetString()
            }));
            // The check-out now returns the second upload.
            Assert.Equal(v2, await Download("WorkProjectFile/FileCheckDownload", new { id, down = true }));
            var versions = Ok(await Query("WorkProjectFile/WorkProjectFileVersion", new { id })).GetProperty("Results").EnumerateArray().ToList();
            // Each check-in adds a minor version, so the list shows 0.01 and then 0.02.
            Assert.Equal(new[] { "0.01", "0.02" }, versions.Select(v => v.GetProperty("VersionMessage").GetString()));

            // Back to 0.01: the file is the first upload again; 0.01 stays readable by version.
            var first = versions[0].GetProperty("ID").GetString();
            // versionId picks the 0.01 entry from the version list.
            Ok(await Query("WorkProjectFile/WorkProjectFileBackVersion", new { id, versionId = first }));
            Assert.Equal(v1, await Download("WorkProjectFile/FileCheckDownload", new { id, down = true }));
            Assert.Equal(v1, await Download("WorkProjectFile/WorkProjectFileCheckVersionFile", new { id, versionId = first, down = true }));

            // Approval: submit to the checker and the auditor (both the admin), then check and approve.
            Assert.Equal(new[] { 2, 3 }, Ok(await Query("WorkProjectFile/WorkProjectFileFlowSubmitBefore", new { id })).EnumerateArray().Select(e => e.GetInt32()));
            Ok(await Query("WorkProjectFile/WorkProjectFileFlowSubmit", new { id, Checkers = _service.AdminId, Auditors = _service.AdminId }));
            var submitted = Ok(await Query("WorkProjectFile/WorkProjectFileSubmitIndex", new { kw = title })).GetProperty("Results").EnumerateArray().Single();
            // After submitting, the file shows status 2 in the submitted list.
            Assert.Equal((id, 2), (submitted.GetProperty("ID").GetString(), submitted.GetProperty("Status").GetInt32()));
            // While in approval, saving the file is refused.
            Refused(await Query("WorkProjectFile/WorkProjectFileSave", new { ID = id, Title = title }), "正在进行审批");
            Ok(await Query("WorkProjectFile/WorkProjectFileFlowAudit", new { id, Step = 2, HandleStatus = 1, HandleRemark = "同意" }));
            // After step 2 and step 3 are both passed with HandleStatus 1, the file reaches status
            // 10.
            Ok(await Query("WorkProjectFile/WorkProjectFileFlowAudit", new { id, Step = 3, HandleStatus = 1 }));
            Assert.Equal(10, Ok(await Query("WorkProjectFile/WorkProjectFileDetail", new { id })).GetProperty("Result").GetProperty("Status").GetInt32());
            // The flow log for the file, filtered by status 2, holds 4 entries.
            Assert.Equal(4, Ok(await Query("WorkProjectFile/WorkProjectFileFlowLogIndex", new { fileID = id, status = 2 })).GetArrayLength());

            // Publish: version 1.00, listed once among the published files.
            Ok(await Query("WorkProjectFile/WorkProjectFilePublish", new { id }));
            var published = Ok(await Query("WorkProjectFile/WorkProjectFileDetail", new { id })).GetProperty("Result");
            // Publishing raises BigVersion to 1 and resets Version to 0, which is shown as v1.00.
            Assert.Equal((true, 1, 0), (published.GetProperty("IsPublish").GetBoolean(), published.GetProperty("BigVersion").GetInt32(), published.GetProperty("Version").GetInt32()));
            var statistics = Ok(await Query("WorkProjectFile/WorkProjectFileStatistics")).GetProperty("PublishResult");
            Assert.Equal("v1.00", statistics.EnumerateArray().Single(r => r.GetProperty("ID").GetString() == id).GetProperty("PublishVersion").GetString());

            // Export: a zip with the Excel listing (MiniExcel) and the file itself.
            using (var zip = new ZipArchive(new MemoryStream(await Download("WorkProjectFile/WorkProjectFileCheckExport", new { ids = id }))))
            {
                // The xlsx entry is copied into a seekable stream and rewound, so MiniExcel can
                // read it with the header row as keys.
                using var excel = new MemoryStream();
                zip.Entries.Single(e => e.Name.EndsWith(".xlsx")).Open().CopyTo(excel);
                excel.Position = 0;
                var row = (IDictionary<string, object>)excel.Query(useHeaderRow: true).Single();
                // CatName joins the project name and the catalog name with a slash.
                Assert.Equal((title, "1.00", "已发布", projectName + "/图纸"), ((string)row["Title"], (string)row["Version"], (string)row["Status"], (string)row["CatName"]));
                using var copy = new MemoryStream();
                // The file entry is named title plus extension. It holds v1 because the rollback
                // made the first upload current again.
                zip.GetEntry(title + ".txt")!.Open().CopyTo(copy);
                Assert.Equal(v1, copy.ToArray());
            }

            // The back-log worker copies the published file to PlaceonPath as <year>/<project>/<catalog>/<title><version><ext>.
            var back = await Query("WorkProjectFile/WorkProjectFileBack");
            Ok(back);
            // The message starts with the count text.
            Assert.StartsWith("共备份", back.GetProperty("Message").GetString());
            // In the path, the folders are the project year 2025, the project and the catalog, and
            // the file name is the title followed by 1.00.txt.
            Assert.Equal(v1, File.ReadAllBytes(Path.Combine(Root, "back", "2025", projectName, "图纸", title + "1.00.txt")));
        }

        [Fact]
        public async Task AFileReturnedToEditingNeedsASecondSubmitBeforeTheCheckerCanPassIt()
        {
            var (_, _, _, id, _, _) = await NewFile();
            Ok(await Query("WorkProjectFile/WorkProjectFileFlowSubmit", new { id, Checkers = _service.AdminId, Auditors = _service.AdminId }));
            // Step 2 with HandleStatus 3 sends the file back for changes.
            Ok(await Query("WorkProjectFile/WorkProjectFileFlowAudit", new { id, Step = 2, HandleStatus = 3, HandleRemark = "退回修改" }));
            // The file returns to status 1.
            Assert.Equal(1, Ok(await Query("WorkProjectFile/WorkProjectFileDetail", new { id })).GetProperty("Result").GetProperty("Status").GetInt32());
            // Without a second submit, passing step 2 is refused, and the status stays 1.
            Refused(await Query("WorkProjectFile/WorkProjectFileFlowAudit", new { id, Step = 2, HandleStatus = 1, HandleRemark = "同意" }), "审批流程出错");
            Assert.Equal(1, Ok(await Query("WorkProjectFile/WorkProjectFileDetail", new { id })).GetProperty("Result").GetProperty("Status").GetInt32());
        }

        [Fact]
        public async Task ReadsNeedPermissionCheckInsNeedAnUploadAndEncryptedCheckOutsDecrypt()
        {
            var (_, _, _, id, title, v1) = await NewFile();

            // A signed-in user outside the project team is refused the file.
            var login = Unique("u");
            // The user belongs to app dcc but is in none of the project's roles.
            Ok(await Query("SystemManage/SysuserAdd", new { LoginName = login, JobNumber = Unique("J"), Password = "pw123456", DisplayName = "外人", appId = "dcc" }));
            var row = Ok(await Query("SystemManage/SysuserIndex", new { appId = "dcc", kw = login })).GetProperty("Results").EnumerateArray().Single();
            var userId = row.GetProperty("ID").GetString();
            // The edit sets Status 1, so the account can sign in.
            Ok(await Query("SystemManage/SysuserMod", new { ID = userId, LoginName = login, JobNumber = row.GetProperty("JobNumber").GetString(), DisplayName = "外人", Status = 1, appId = "dcc" }));
            // The reset reply's message ends with the new password after a full-width colon, and
            // the last split part is taken as the password.
            var password = (await Query("SystemManage/SysuserResetPassword", new { ID = userId })).GetProperty("Message").GetString().Split('：').Last();
            var (outsider, _, signIn) = await SignInTests.SignIn(_service.Host, login, password);
            Assert.False(signIn.GetProperty("IsError").GetBoolean(), signIn.ToString());
            using (outsider)
            {
                // The existence check refuses the outsider, as do both streams below.
                Refused(await Call(outsider, "WorkProjectFile/FileCheckDownload", new { id, down = false }), "您无权阅览当前文件");
                Refused(await Call(outsider, "WorkProjectFile/FileCheckDownload", new { id, down = true }, "QueryDownload"), "您无权阅览当前文件");
                Refused(await Call(outsider, "WorkProjectFile/WorkProjectFileCheckEncryptFile", new { id, down = true }, "QueryDownload"), "您无权阅览当前文件");
            }

            var file = Ok(await Query("WorkProjectFile/WorkProjectFileDetail", new { id })).GetProperty("Result");

            // The encrypted check-out is AES with the file's key and decrypts to the original.
            var encrypted = await Download("WorkProjectFile/WorkProjectFileCheckEncryptFile", new { id, down = true });
            Assert.NotEqual(v1, encrypted);
            // Two new file names under the host folder: one for the sealed bytes, one for the
            // decrypted output.
            var (sealedPath, openPath) = (Path.Combine(_service.Host.Folder, Unique("e")), Path.Combine(_service.Host.Folder, Unique("d")));
            File.WriteAllBytes(sealedPath, encrypted);
            // EncryptKey from the file's detail opens the sealed copy.
            new FileEncryptor(file.GetProperty("EncryptKey").GetString()).DecryptFile(sealedPath, openPath);
            // The decrypted copy must equal the first upload exactly.
            Assert.Equal(v1, File.ReadAllBytes(openPath));

            // A check-in over the same version (StayVersion 2): the next encrypted check-out carries the new file.
            var v2 = Encoding.UTF8.GetBytes("第二版");
            var upload = await UploadWhole(id, v2);
            // This check-in sends StayVersion 2 with a new upload, and MimeType is left out.
            Ok(await Query("WorkProjectFile/WorkProjectFileSign", new
            {
                ID = id, CatID = file.GetProperty("CatID").GetString(), Title = title, Ext = ".txt", CheckMD5 = Md5(v2), Length = v2.Length,
                SavePath = upload.GetProperty("savePath").GetString(), LastSignTime = file.GetProperty("LastSignTime").GetString(), StayVersion = 2
            }));
            // The same two paths are reused, and the key read earlier still opens the new copy.
            File.WriteAllBytes(sealedPath, await Download("WorkProjectFile/WorkProjectFileCheckEncryptFile", new { id, down = true }));
            new FileEncryptor(file.GetProperty("EncryptKey").GetString()).DecryptFile(sealedPath, openPath);
            Assert.Equal(v2, File.ReadAllBytes(openPath));
        }

        [Fact]
        public async Task ACostingPlanWithASubmittedWorkHourLogIsChartedAndSyncedFromAThirdParty()
        {
            var (projectId, _, projectName, _) = await NewProjectAndCatalog();
            // A plan of 40 total hours across March.
            var plan = Ok(await Query("WorkProjectCosting/OperatePlanSave", new { ProjectId = projectId, PlanTitle = "施工图", PlanContent = "出图", TotalHours = 40, Begin = "2025-03-01T00:00:00", End = "2025-03-31T00:00:00" })).GetProperty("ID").GetString();
            // Allocating 8 hours to the admin raises the plan's PlanedHours to 8.
            Ok(await Query("WorkProjectCosting/PlanAllocate", new { Id = plan, Users = _service.AdminId, Hours = 8, Begin = "2025-03-03T08:30:00", End = "2025-03-03T17:30:00", OperateType = 1, Title = "分配" }));
            Assert.Equal(8, Ok(await Query("WorkProjectCosting/OperatePlanGet", new { id = plan })).GetProperty("PlanedHours").GetDouble());

            // A log on 4 March with 6 cost hours and 8 planned hours.
            var log = Ok(await Query("WorkProjectCosting/OperateSave", new { ProjectId = projectId, PlanId = plan, Title = "画图", Item = "结构", OperateType = 1, CostHour = 6, PreCostHour = 8, Begin = "2025-03-04T08:30:00", End = "2025-03-04T17:30:00", Year = 2025, Month = 3 })).GetProperty("ID").GetString();
            // Status 2 submits the log; from then on deleting it is refused.
            Ok(await Query("WorkProjectCosting/OperateStatus", new { id = log, status = 2 }));
            Assert.Equal(2, Ok(await Query("WorkProjectCosting/OperateGet", new { id = log })).GetProperty("Status").GetInt32());
            Refused(await Query("WorkProjectCosting/OperateDel", new { id = log }), "已提交");
            // A list with a submitted log deletes none of the others; an id no longer there is passed over.
            var draft = Ok(await Query("WorkProjectCosting/OperateSave", new { ProjectId = projectId, PlanId = plan, Title = "校对", Item = "结构", OperateType = 1, CostHour = 2, PreCostHour = 0, Begin = "2025-03-31T08:30:00", End = "2025-03-31T10:30:00", Year = 2025, Month = 3 })).GetProperty("ID").GetString();
            // The id list holds a missing id, the draft and the submitted log. The whole delete is
            // refused, and the draft survives, as its deletion further down shows.
            Refused(await Query("WorkProjectCosting/OperateDel", new { id = $"{Unique("gone")},{draft},{log}" }), "已提交");
            // Adds one entry of 7.5 cost hours, 8 planned, on 5 March.
            Ok(await Query("WorkProjectCosting/BatchSaveOperationLogs", new[] { new { id = projectId, item = "建筑", year = 2025, month = 3, day = 5, hour = 7.5, prehour = 8.0 } }));
            // The month takes in its last day's daytime hours.
            var month = Ok(await Query("WorkProjectCosting/GetMonthOperationLogList", new { projectId, year = 2025, month = 3 }));
            // 6 + 2 + 7.5 = 15.5, so the draft's two hours on 31 March count in March.
            Assert.Equal(15.5, month.EnumerateArray().Sum(e => e.GetProperty("CostHour").GetDouble()));
            // With the draft gone, 6 + 7.5 = 13.5 hours remain for the chart.
            Ok(await Query("WorkProjectCosting/OperateDel", new { id = draft }));

            var chart = Ok(await Query("WorkProjectCosting/ProjectChart", new { begin = "2025-03-01", end = "2025-03-31" })).EnumerateArray().Single(p => p.GetProperty("ID").GetString() == projectId);
            // The project's costHours is that 13.5.
            Assert.Equal((13.5, 24.0), (chart.GetProperty("costHours").GetDouble(), chart.GetProperty("preHours").GetDouble()));
            var byPerson = chart.GetProperty("charts")[0];
            // The first chart is per person, with the admin's display name as its first x value
            // and 13.5 as its data.
            Assert.Equal(("超级管理员", 13.5), (byPerson.GetProperty("xAxis")[0].GetString(), byPerson.GetProperty("series")[0].GetProperty("data")[0].GetDouble()));

            // SyncWorkHour posts the query form to the third-party URL and imports its tasks.
            var port = LoopbackPort.Free();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var desc = Unique("同步");
            // Serves exactly one request. It replies with one task for the test project and
            // returns the URL-decoded form it received.
            var served = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                var form = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
                // Project carries the test project's name and Member the admin's display name,
                // which ties the imported task to this project and to the admin.
                var reply = JsonSerializer.SerializeToUtf8Bytes(new { IsError = false, Code = 200, Data = new[] { new { Title = "外部任务", Product = "结构", Project = projectName, Member = "超级管理员", Begin = "2025-03-06T09:00:00", End = "2025-03-06T18:00:00", EstimateHours = 8, WorkHours = 5, Desc = desc } } });
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(reply);
                context.Response.Close();
                return WebUtility.UrlDecode(form);
            });
            Ok(await Query("WorkProjectCosting/SyncWorkHour", new { thirdurl = $"http://127.0.0.1:{port}/tasks", productName = "DCC", projectName, username = "admin" }));
            // Waits for the listener, so the form is known to have arrived.
            var posted = await served;
            Assert.Contains("username=admin", posted);
            // The form asks for the seven days up to today, both written as yyyy-MM-dd.
            Assert.Contains($"beginDate={DateTime.Now.Date.AddDays(-7):yyyy-MM-dd}&endDate={DateTime.Now.Date:yyyy-MM-dd}", posted);
            var synced = Ok(await Query("WorkProjectCosting/OperateList", new { projectId, kw = desc })).GetProperty("Results").EnumerateArray().Single();
            // WorkHours 5 becomes CostHour, and the member becomes the admin's user id.
            Assert.Equal(("外部任务", 5.0, _service.AdminId), (synced.GetProperty("Title").GetString(), synced.GetProperty("CostHour").GetDouble(), synced.GetProperty("UserId").GetString()));

            // Likewise a plan list with a submitted plan deletes none of the others.
            var draftPlan = Ok(await Query("WorkProjectCosting/OperatePlanSave", new { ProjectId = projectId, PlanTitle = "校审", PlanContent = "校对", TotalHours = 8, Begin = "2025-04-01T00:00:00", End = "2025-04-30T00:00:00" })).GetProperty("ID").GetString();
            // Status 2 submits the first plan.
            Ok(await Query("WorkProjectCosting/OperatePlanStatus", new { id = plan, status = 2 }));
            // As with the logs, the list holds a missing id, the draft plan and the submitted
            // plan, and the whole delete is refused.
            Refused(await Query("WorkProjectCosting/OperatePlanDel", new { id = $"{Unique("gone")},{draftPlan},{plan}" }), "已提交");
            // The draft plan is still readable afterwards.
            Assert.Equal(draftPlan, Ok(await Query("WorkProjectCosting/OperatePlanGet", new { id = draftPlan })).GetProperty("ID").GetString());
        }
    }
}

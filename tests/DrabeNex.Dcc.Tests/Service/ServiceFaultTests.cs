/*
 * Checks one scenario per test against a single admin-signed-in service that all tests in the
 * class share. Because rows stay between tests, every name comes from Unique, and rows are found
 * again by that name. Query sends kernel module calls as the admin through Call, and Ok unwraps
 * each reply's Data after asserting success. NewProject creates a type, a group and a project with
 * the admin as manager and member, and returns the project's detail. NewTopic submits a topic and
 * returns its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static DrabeNex.Dcc.Tests.Service.ServiceReplies;

namespace DrabeNex.Dcc.Tests.Service
{
    /// <summary>One service for the fault tests, signed in as the seeded admin (it makes the one core app).</summary>
    public sealed class ServiceFaultService : AdminService { }

    /// <summary>Faults seen in use: project members, topics, inbox dates, external work hours, AI data sources.</summary>
    public class ServiceFaultTests : IClassFixture<ServiceFaultService>
    {
        /// <summary>
        /// xUnit makes this fixture once for the class, so every test here talks to the same
        /// service process and database.
        /// </summary>
        private readonly ServiceFaultService _service;
        /// <summary>
        /// The admin client comes from the fixture and carries its sign-in cookies.
        /// </summary>
        private readonly HttpClient _admin;

        public ServiceFaultTests(ServiceFaultService service)
        {
            _service = service;
            _admin = service.Admin;
        }

        /// <summary>
        /// This serialises any object as a UTF-8 JSON body, for endpoints called outside the kernel
        /// route.
        /// </summary>
        private static StringContent Body(object body) => new(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");

        /// <summary>
        /// The call goes to the Query endpoint as the admin; Call reads and parses the reply but
        /// does not check IsError.
        /// </summary>
        private Task<JsonElement> Query(string ma, object body) => Call(_admin, ma, body);

        /// <summary>A project with the admin as its manager and member; its detail.</summary>
        private async Task<JsonElement> NewProject()
        {
            // Each name gets 8 hex characters, so the StartsWith lookup in IdOf matches only the
            // rows made by this call.
            var (typeName, groupName, name) = (Unique("类型"), Unique("组"), Unique("项目"));
            // The type and group must exist first, because the project refers to them by ID.
            Ok(await Query("WorkProject/WorkProjectTypeSave", new { Name = typeName, Tag = "GZ", Sort = 1 }));
            Ok(await Query("WorkProject/WorkProjectGroupSave", new { Name = groupName, Sort = 1 }));
            // IdOf lists a select endpoint and takes the first row whose Name starts with the
            // prefix; First throws if none does.
            async Task<string> IdOf(string ma, string prefix) =>
                Ok(await Query(ma, new { })).EnumerateArray().First(i => i.GetProperty("Name").GetString().StartsWith(prefix)).GetProperty("ID").GetString();
            Ok(await Query("WorkProject/WorkProjectSave", new
            {
                Name = name, WorkProjectType = await IdOf("WorkProject/WorkProjectTypeSelect", typeName), WorkProjectGroup = await IdOf("WorkProject/WorkProjectGroupSelect", groupName),
                Year = 2025, Status = 2, Manager = _service.AdminId, Members = _service.AdminId, Checkers = "", Auditors = ""
            }));
            // The keyword search must find exactly one row; Single throws on none or more than
            // one.
            var id = Ok(await Query("WorkProject/WorkProjectIndex", new { kw = name })).GetProperty("Results").EnumerateArray().Single().GetProperty("ID").GetString();
            return Ok(await Query("WorkProject/WorkProjectDetail", new { id }));
        }

        private async Task<string> NewTopic(string title)
        {
            var topic = new { Title = title, Icon = "fa fa-comment", UserIds = new[] { _service.AdminId } };
            // The SubmitTopic reply's Data is the new topic's id as a string.
            return Ok(await Read(await _admin.PostAsync("/OS/SubmitTopic", Body(topic)))).GetString();
        }

        [Fact]
        public async Task ACoreAppMadeOnTheAppPageBringsItsUsersIntoTheProjectMemberLists()
        {
            var appId = Unique("core");
            // IsCore is 1, so this app is a core app; its users are expected to appear as project
            // members.
            Ok(await Post(_admin, "/Infrastructure/_AppInfo", new() { ["AppName"] = Unique("核心"), ["AppDesc"] = "核心应用", ["IsCore"] = "1", ["AppID"] = appId }));
            Ok(await Post(_admin, "/Infrastructure/_AppUserInfo", new() { ["appId"] = appId, ["userids"] = _service.AdminId }));

            var members = (await NewProject()).GetProperty("MemberSelects").EnumerateArray();
            // This is an exact sequence match, so any member besides the admin fails the test.
            Assert.Equal(new[] { _service.AdminId }, members.Select(m => m.GetProperty("ID").GetString()));
        }

        [Fact]
        public async Task ADeletedTopicIsGone()
        {
            var id = await NewTopic(Unique("topic"));
            // Each call lists the topics again, so the second use sees the deletion.
            async Task<IEnumerable<string>> TopicIds() =>
                Ok(await Post(_admin, "/OS/GetTopicData")).GetProperty("List").EnumerateArray().Select(t => t.GetProperty("ID").GetString());
            Assert.Contains(id, await TopicIds());

            Ok(await Post(_admin, "/OS/DelTopic?id=" + id));
            Assert.DoesNotContain(id, await TopicIds());
            // A second delete of the same id must be refused rather than succeed again.
            Assert.True((await Post(_admin, "/OS/DelTopic?id=" + id)).GetProperty("IsError").GetBoolean());
        }

        [Fact]
        public async Task TheInboxGetsTopicDatesInTheFormItsPageReads()
        {
            var title = Unique("topic");
            await NewTopic(title);
            // Single by the unique title picks this test's topic out of those left by other tests.
            var topic = Ok(await Post(_admin, "/HMessage/_PageTopicData")).GetProperty("List").EnumerateArray().Single(t => t.GetProperty("Title").GetString() == title);

            // The page's renderTime reads /Date(milliseconds since 1970)/.
            var match = Regex.Match(topic.GetProperty("UpdateTime").GetString(), @"^/Date\((\d+)\)/$");
            // On failure the raw UpdateTime is shown as the assertion message.
            Assert.True(match.Success, topic.GetProperty("UpdateTime").GetString());
            // The digits are milliseconds since the Unix epoch; /Date(1000)/ gives one second past
            // the epoch.
            var time = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(match.Groups[1].Value));
            // The window runs from five minutes before now to one minute after, so a topic just
            // made falls inside it.
            Assert.InRange(time, DateTimeOffset.Now.AddMinutes(-5), DateTimeOffset.Now.AddMinutes(1));
        }

        [Fact]
        public async Task AnExternalWorkHourIsSubmittedForTheTokensUser()
        {
            // The project's Code is what the external call sends as ProjectId.
            var code = (await NewProject()).GetProperty("Code").GetString();
            var summary = Unique("外部工时");
            // This client has no sign-in cookies, so only the QueryAnon route and the body can
            // identify the user.
            using var anonymous = _service.Host.CreateClient();
            // A new system has no token yet (SysInfo.SysAuth.Token is stored empty).
            Ok(await Call(anonymous, "WorkProjectCosting/OperateSubmit", new
            {
                AccessToken = "", UserId = "admin", ProjectId = code, Title = "外部工时", OperateContent = summary, OperateType = 1,
                CostHour = 3, PreCostHour = 4, Begin = "2025-04-01T08:30:00", End = "2025-04-01T17:30:00"
            }, "QueryAnon"));

            // The log is found by its unique OperateContent, which must match exactly one row.
            var log = Ok(await Query("WorkProjectCosting/OperateList", new { kw = summary })).GetProperty("Results").EnumerateArray().Single();
            // The request named the login name admin, but the stored UserId must be the admin's
            // ID, with Status 2.
            Assert.Equal((_service.AdminId, 2), (log.GetProperty("UserId").GetString(), log.GetProperty("Status").GetInt32()));
        }

        [Fact]
        public async Task AnAiDataSourceIsEditedOnItsPageAndGoneFromTheListWhenDeleted()
        {
            var form = await Page(_admin, "/AI/DBConfigInfo");
            // Each listed field must appear as a name attribute on the edit form.
            foreach (var field in new[] { "ID", "Name", "Code", "Api", "Impl", "Parameters", "Status" })
                Assert.Contains($"name=\"{field}\"", form);

            var name = Unique("ai");
            // The save reply's Data carries the new ID, which is used for the edit page and the
            // delete below.
            var id = Ok(await Post(_admin, "/AI/_DBConfigInfo", new() { ["Name"] = name, ["Code"] = "c1", ["Api"] = "http://127.0.0.1:1/run", ["Status"] = "1" })).GetProperty("ID").GetString();
            // Reopening the form with the id must show the saved Name as an input value.
            Assert.Contains($"value=\"{name}\"", await Page(_admin, "/AI/DBConfigInfo?id=" + id));

            // The list page's row checkboxes carry the ids; its delete posts del 2.
            Assert.Contains($"value=\"{id}\"", await Page(_admin, "/AI/Index?kw=" + name));
            // The delete posts the id together with del 2, as the list page's delete does.
            Ok(await Post(_admin, "/AI/_DBConfiglogicDel", new() { ["id"] = id, ["del"] = "2" }));
            Assert.DoesNotContain($"value=\"{id}\"", await Page(_admin, "/AI/Index?kw=" + name));
        }
    }
}

/*
 * Reproduces admin-portal problems seen in use against a running service shared through an xUnit
 * class fixture, driving it with the same form posts, calls and page loads the portal makes,
 * signed in as the seeded admin. Each test builds its own users, roles, apps, templates or menus
 * with names passed through Unique and checks only those, so rows left by earlier tests in the
 * shared service do not disturb it. A few tests also sign in with a separate client, or stand in
 * for an outside helper on a named pipe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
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
    /// <summary>One service for the admin portal fault tests, signed in as the seeded admin.</summary>
    public sealed class AdminPortalFaultService : AdminService { }

    /// <summary>Admin-portal faults seen in use, each through the page's own requests to the running service.</summary>
    public class AdminPortalFaultTests : IClassFixture<AdminPortalFaultService>
    {
        private readonly AdminPortalFaultService _service;
        private readonly HttpClient _admin;

        /// <summary>
        /// xUnit builds one AdminPortalFaultService for this class and hands the same instance to
        /// every test's constructor, so all tests share its host and admin client.
        /// </summary>
        public AdminPortalFaultTests(AdminPortalFaultService service)
        {
            _service = service;
            _admin = service.Admin;
        }

        /// <summary>
        /// Shorthand for Call on the admin client, used for the SystemManage and WorkProjectFile
        /// requests that are addressed by a path-like string rather than a URL.
        /// </summary>
        private Task<JsonElement> Query(string ma, object body) => Call(_admin, ma, body);

        /// <summary>
        /// Creates an active user (Status 1) with a fresh login name and a fixed password through
        /// the user form, and returns the new row's ID from the reply.
        /// </summary>
        private async Task<string> NewUser(string displayName) =>
            Ok(await Post(_admin, "/Infrastructure/_UserInfo", new() { ["LoginName"] = Unique("u"), ["Password"] = "pw123456", ["DisplayName"] = displayName, ["Status"] = "1" }))
                .GetProperty("ID").GetString();

        [Fact]
        public async Task BothKernelsShowTheirApiDocAsMarkdown()
        {
            // Both kernel names must answer 200 with Markdown that starts with the service title
            // heading and holds the section and SysuserIndex headings.
            foreach (var kernel in new[] { "hmb-main", "ProjectAdmin" })
            {
                var response = await _admin.PostAsync("/OS/_KernelApiDoc?kernel=" + kernel, null);
                var doc = await response.Content.ReadAsStringAsync();
                Assert.True(response.StatusCode == HttpStatusCode.OK, $"{kernel}: {(int)response.StatusCode}");
                Assert.StartsWith("# DrabeNex.DccService", doc);
                Assert.Contains("## 系统配置，管理后台", doc);
                Assert.Contains("### SysuserIndex(", doc);
            }
        }

        [Fact]
        public async Task AKeywordFindsUsersAmongUsersWithoutNameEmailOrPhone()
        {
            var name = Unique("查找");
            var id = await NewUser(name);
            // A second user with another name shows the keyword actually filters rather than
            // returning everyone.
            await NewUser(Unique("其他"));

            // A user who signs in and clears their own name is stored without one.
            var login = Unique("u");
            var nameless = Ok(await Post(_admin, "/Infrastructure/_UserInfo", new() { ["LoginName"] = login, ["Password"] = "pw123456", ["DisplayName"] = "无名", ["Status"] = "1" })).GetProperty("ID").GetString();
            var appId = Unique("app");
            // The extra user is put into a fresh app before it signs in and clears its own display
            // name.
            Ok(await Post(_admin, "/Infrastructure/_AppInfo", new() { ["AppName"] = appId, ["AppDesc"] = "应用", ["IsCore"] = "0", ["AppID"] = appId }));
            Ok(await Post(_admin, "/Infrastructure/_AppUserInfo", new() { ["appId"] = appId, ["userids"] = nameless }));
            var (user, _, signIn) = await SignInTests.SignIn(_service.Host, login, "pw123456");
            Ok(signIn);
            // Posting an empty displayName stores the user without a name, the case that must not
            // break the keyword search below.
            using (user) Ok(await Post(user, "/OS/ModifyPersonalInfo?displayName="));

            // The keyword is checked three ways: the PageUsers JSON, the UserIndex page and the
            // SysuserIndex call, where the JSON results must be exactly the one matching ID.
            var paged = Ok(await Read(await _admin.GetAsync("/OS/PageUsers?kw=" + name))).GetProperty("Results");
            Assert.Equal(new[] { id }, paged.EnumerateArray().Select(u => u.GetProperty("ID").GetString()));
            Assert.Contains(name, await Page(_admin, "/Infrastructure/UserIndex?kw=" + name));
            // Even with an appId no user was added to, the result is the one matching user.
            var app = Ok(await Query("SystemManage/SysuserIndex", new { appId = Unique("app"), kw = name })).GetProperty("Results");
            Assert.Equal(new[] { id }, app.EnumerateArray().Select(u => u.GetProperty("ID").GetString()));
        }

        [Fact]
        public async Task UsersArePagedAndListedByRoleAndACopyOfAUserKeepsItsRoles()
        {
            var (name, other) = (Unique("角色"), Unique("其他"));
            var id = await NewUser(name);
            await NewUser(other);
            // One role is given to the user and one is left empty, so each filter is checked for
            // both a hit and no hit.
            var role = Ok(await Post(_admin, "/Infrastructure/_RoleInfo", new() { ["Name"] = Unique("role"), ["Desc"] = "d" })).GetProperty("ID").GetString();
            var empty = Ok(await Post(_admin, "/Infrastructure/_RoleInfo", new() { ["Name"] = Unique("role"), ["Desc"] = "d" })).GetProperty("ID").GetString();
            Ok(await Post(_admin, "/Infrastructure/_SetUserRole", new() { ["ids"] = role, ["userid"] = id }));

            async Task<IEnumerable<string>> Paged(string roleId) =>
                Ok(await Read(await _admin.GetAsync("/OS/PageUsers?pageSize=50&roleId=" + roleId))).GetProperty("Results").EnumerateArray().Select(u => u.GetProperty("ID").GetString());
            Assert.Equal(new[] { id }, await Paged(role));
            Assert.Empty(await Paged(empty));
            var index = await Page(_admin, "/Infrastructure/UserIndex?roleID=" + role);
            Assert.Contains(name, index);
            Assert.DoesNotContain(other, index);
            Assert.DoesNotContain(name, await Page(_admin, "/Infrastructure/UserIndex?roleID=" + empty));

            // The user has no extended info; the copy still gets the user's roles.
            Assert.Contains($"data-id=\"{role}\"", await Page(_admin, $"/Infrastructure/UserInfo?isCopy=true&id={id}"));
        }

        [Fact]
        public async Task ASecondTopLevelTemplateItemWithTheSameNameIsRefused()
        {
            var name = Unique("模版");
            // The template is saved by name and then found by keyword, since its ID is taken from
            // the index rather than from the save reply.
            Ok(await Query("WorkProjectFile/WorkProjectFileCategoryTemplateSave", new { Name = name }));
            var index = Ok(await Query("WorkProjectFile/WorkProjectFileCategoryTemplateIndex", new { kw = name })).GetProperty("Results");
            var id = index.EnumerateArray().Single().GetProperty("ID").GetString();

            var item = new { id, itempid = "", Name = "图纸", Sort = 1, IsProtect = 0, IsVersion = 0, IsEncryption = 0 };
            Ok(await Query("WorkProjectFile/WorkProjectFileCategoryTemplateItemSave", item));
            // The very same top-level item posted a second time must be refused with the message
            // that the template folder already exists.
            Refused(await Query("WorkProjectFile/WorkProjectFileCategoryTemplateItemSave", item), "模版目录已存在");
        }

        [Fact]
        public async Task AUserRemovedFromAnOrganisationLeavesIt()
        {
            // A new organisation is made, the user joined to it, and the user page checked for the
            // organisation's data-id before and after removal.
            var organ = Ok(await Post(_admin, "/Infrastructure/_OrganInfo", new() { ["Name"] = Unique("org"), ["ParentId"] = "-1" })).GetProperty("ID").GetString();
            var user = await NewUser("组织成员");
            Ok(await Post(_admin, "/Infrastructure/_SetUserOrgan", new() { ["ids"] = organ, ["userid"] = user }));
            Assert.Contains($"data-id=\"{organ}\"", await Page(_admin, "/Infrastructure/UserInfo?id=" + user));

            Ok(await Post(_admin, "/Infrastructure/_RemoveUserOrgan", new() { ["ids"] = organ, ["userid"] = user }));
            Assert.DoesNotContain($"data-id=\"{organ}\"", await Page(_admin, "/Infrastructure/UserInfo?id=" + user));
        }

        [Fact]
        public async Task AHiddenMenuLeavesTheAdminPortal()
        {
            var title = Unique("菜单");
            var menu = Ok(await Post(_admin, "/Infrastructure/_ResInfo", new() { ["MenuName"] = Unique("m"), ["MenuTitle"] = title, ["MenuUrl"] = "/Test/Index", ["IsVisible"] = "1" }));
            // The menu is first checked to show on the home page, so its later absence can only
            // come from the visibility change.
            Assert.Contains(title, await Page(_admin, "/Home/Index"));

            Ok(await Post(_admin, "/Infrastructure/_ResVisible", new() { ["id"] = menu.GetProperty("ID").GetString(), ["visible"] = "0" }));
            Assert.DoesNotContain(title, await Page(_admin, "/Home/Index"));
        }

        [Fact]
        public async Task AResetImageCodeIsNoLongerAccepted()
        {
            // A separate client with its own cookie jar asks for the image code, so the request id
            // cookie it receives can be read back.
            var cookies = new CookieContainer();
            using var client = _service.Host.CreateClient(cookies);
            var json = Ok(await Read(await client.GetAsync("/OS/GetValidate?user=admin")));
            // The reply is a base64 SVG, and the code is the digits of its single-digit text
            // elements joined in document order.
            var svg = Encoding.UTF8.GetString(Convert.FromBase64String(json.GetString()));
            var code = string.Concat(Regex.Matches(svg, @">(\d)</text>").Select(m => m.Groups[1].Value));
            // The _vcrid_ cookie holds the request id that, after the LOGIN_VALIDATE_ prefix,
            // names the cache entry the admin then resets.
            var requestId = cookies.GetCookies(_service.Host.BaseAddress)["_vcrid_"].Value;

            Ok(await Post(_admin, "/Infrastructure/_CacheReset", new() { ["key"] = "LOGIN_VALIDATE_" + requestId }));
            var login = await Post(client, $"/OS/Login?user=admin&pwd=123456&code={code}");
            // With that entry reset, signing in with the right password and the code read from the
            // image must still come back as an error.
            Assert.True(login.GetProperty("IsError").GetBoolean(), login.ToString());
        }

        [Fact]
        public async Task TheVersionCheckAsksTheUpdateHelperOnItsPipeAndGivesItsAnswer()
        {
            // The test plays the update helper by serving the named pipe "hget" itself: it reads
            // one request line and writes back one JSON line whose Message is 1.2.0.
            using var pipe = new NamedPipeServerStream("hget", PipeDirection.InOut);
            var served = Task.Run(async () =>
            {
                await pipe.WaitForConnectionAsync();
                // leaveOpen leaves the pipe to the outer using; the writer's disposal at the end
                // of the lambda flushes the reply line.
                using var reader = new StreamReader(pipe, leaveOpen: true);
                var request = await reader.ReadLineAsync();
                using var writer = new StreamWriter(pipe, leaveOpen: true);
                await writer.WriteLineAsync(JsonSerializer.Serialize(new { IsError = false, Code = 200, Message = "1.2.0" }));
                return request;
            });

            var reply = await Post(_admin, "/Home/_CheckVersion?cmd=check&code=dcc");
            Assert.Equal((false, "1.2.0"), (reply.GetProperty("IsError").GetBoolean(), reply.GetProperty("Message").GetString()));
            var request = await served;
            // The request line must carry both the cmd and the code values sent to _CheckVersion.
            Assert.Contains("check", request);
            Assert.Contains("dcc", request);
        }

        [Fact]
        public async Task TheUserPageShowsTheLastSignIn()
        {
            var page = await Page(_admin, "/Infrastructure/UserInfo?id=" + _service.AdminId);
            // The admin signed in when the fixture was made, so the page must show a last sign-in
            // time to the minute.
            Assert.Matches(@"最后登录：\d{4}-\d{2}-\d{2} \d{2}:\d{2}", page);
        }
    }
}

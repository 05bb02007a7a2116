/*
 * Drives the admin portal's user, role, organisation, menu, dictionary, notice, setting, cache and
 * captcha actions over HTTP against one running service. The class fixture signs in once as the
 * admin, and every test reuses that client. Login attempts for other accounts go through fresh
 * clients made from the fixture's host, so they never share the admin's cookies. Most tests create
 * a record under a Unique name, read it back through a second action, change it, delete it, and
 * finally check that reading it is refused. Replies are judged through the shared Ok and Refused
 * helpers.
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
    /// <summary>One service for the admin portal tests, signed in as the seeded admin.</summary>
    public sealed class AdminPortalService : AdminService { }

    /// <summary>The admin portal's JSON jobs, through the running service.</summary>
    public class AdminPortalTests : IClassFixture<AdminPortalService>
    {
        /// <summary>
        /// Kept for its Host, which makes the extra unsigned clients that SubmitLogin and the
        /// captcha test need.
        /// </summary>
        private readonly AdminPortalService _service;
        private readonly HttpClient _admin;

        public AdminPortalTests(AdminPortalService service)
        {
            _service = service;
            _admin = service.Admin;
        }

        /// <summary>
        /// A GET with the signed-in admin client, parsed into the reply element by Read.
        /// </summary>
        private async Task<JsonElement> Get(string path) => await Read(await _admin.GetAsync(path));

        private async Task<JsonElement> SubmitLogin(string user, string pwd)
        {
            // A new client per attempt starts with no cookies, so the login is tried as an
            // anonymous caller. Any session it might set is dropped with the client.
            using var client = _service.Host.CreateClient();
            return await Post(client, "/Home/SubmitLogin", new() { ["user"] = user, ["pwd"] = pwd });
        }

        [Fact]
        public async Task AUserIsCreatedFoundEditedDisabledAndDeleted()
        {
            // Unique gives a value of this test's own, so the new user does not collide with
            // records from other tests in the shared service.
            var login = Unique("u");
            // Without an ID, _UserInfo creates the user, and the reply carries the new ID. Status
            // 1 is the enabled state, which the first login attempt below relies on.
            var user = Ok(await Post(_admin, "/Infrastructure/_UserInfo", new() { ["LoginName"] = login, ["Password"] = "pw123456", ["DisplayName"] = "测试用户", ["Status"] = "1" }));
            var id = user.GetProperty("ID").GetString();
            Assert.False(string.IsNullOrEmpty(id));

            // Only the first 50 users are fetched, and the new ID is looked for among them.
            var found = Ok(await Get("/Infrastructure/_GetAllUsers?pageSize=50")).GetProperty("resultList");
            Assert.Contains(id, found.EnumerateArray().Select(u => u.GetProperty("ID").GetString()));

            // With an ID, the same action edits the user; only DisplayName is sent for the change.
            Ok(await Post(_admin, "/Infrastructure/_UserInfo", new() { ["ID"] = id, ["DisplayName"] = "改名用户" }));
            // The edit is confirmed through a different listing (OS/PageUsers), which PageUser
            // searches.
            Assert.Equal("改名用户", (await PageUser(id))?.GetProperty("DisplayName").GetString());

            // Enabled but bound to no app, the user is refused as not activated; disabled, it is refused before that check.
            Refused(await SubmitLogin(login, "pw123456"), "当前账号未激活");
            // Status 2 disables the user.
            Ok(await Post(_admin, "/Infrastructure/_UserStatus", new() { ["id"] = id, ["status"] = "2" }));
            var disabled = await SubmitLogin(login, "pw123456");
            Refused(disabled);
            // The disabled refusal must carry another message than the not-activated one. That
            // shows the status check runs before the activation check.
            Assert.DoesNotContain("未激活", disabled.GetProperty("Message").GetString());

            Ok(await Post(_admin, "/Infrastructure/_DelUserByID", new() { ["id"] = id }));
            // After deletion the user is missing even from the all-statuses listing, so it was
            // removed and not merely disabled.
            Assert.Null(await PageUser(id));
        }

        /// <summary>The user with this id on the first page of OS/PageUsers (all statuses), or null.</summary>
        private async Task<JsonElement?> PageUser(string id)
        {
            // Only the first page of 50 is searched.
            var results = Ok(await Get("/OS/PageUsers?pageSize=50")).GetProperty("Results").EnumerateArray();
            // Each match is cast to JsonElement? so that FirstOrDefault yields null when nothing
            // matches, rather than a default JsonElement.
            return results.Where(u => u.GetProperty("ID").GetString() == id).Select(u => (JsonElement?)u).FirstOrDefault();
        }

        [Fact]
        public async Task ARoleGetsAPermissionResourceAndIsDeleted()
        {
            // A new role; its Desc is a fixed text and only its Name needs to be unique.
            var role = Ok(await Post(_admin, "/Infrastructure/_RoleInfo", new() { ["Name"] = Unique("role"), ["Desc"] = "test" }));
            var id = role.GetProperty("ID").GetString();

            // The resource is sent in mixed case.
            Ok(await Post(_admin, "/Infrastructure/_SetRolePermissionResource", new() { ["id"] = id, ["resource"] = "DCC.Docs.Read" }));
            var read = Ok(await Get("/OS/GetRoleById?id=" + id));
            // It is read back lower-cased, so the comparison expects the lower-case form.
            Assert.Contains("dcc.docs.read", read.GetProperty("PermissionSources").EnumerateArray().Select(e => e.GetString()));

            Ok(await Post(_admin, "/Infrastructure/_RoleDel", new() { ["id"] = id }));
            // Once the role is deleted, reading it by id is refused.
            Refused(await Get("/OS/GetRoleById?id=" + id));
        }

        [Fact]
        public async Task AnOrganisationIsCreatedReadEditedAndDeleted()
        {
            var name = Unique("org");
            // ParentId -1 makes a top-level organisation, and IsEdit false in the reply marks a
            // creation.
            var created = Ok(await Post(_admin, "/Infrastructure/_OrganInfo", new() { ["Name"] = name, ["ParentId"] = "-1", ["Desc"] = "d" }));
            Assert.False(created.GetProperty("IsEdit").GetBoolean());
            var id = created.GetProperty("ID").GetString();

            var read = Ok(await Post(_admin, "/Infrastructure/_GetOrganById", new() { ["id"] = id }));
            // A top-level organisation reports a fixed parent name text, not an empty one.
            Assert.Equal((name, "顶级目录"), (read.GetProperty("Name").GetString(), read.GetProperty("ParentName").GetString()));

            // With an ID the same action edits, and the reply's IsEdit turns true.
            var edited = Ok(await Post(_admin, "/Infrastructure/_OrganInfo", new() { ["ID"] = id, ["Name"] = name + "x", ["Status"] = "1" }));
            Assert.True(edited.GetProperty("IsEdit").GetBoolean());
            Assert.Equal(name + "x", Ok(await Post(_admin, "/Infrastructure/_GetOrganById", new() { ["id"] = id })).GetProperty("Name").GetString());

            Ok(await Post(_admin, "/Infrastructure/_DelOrganById", new() { ["id"] = id }));
            // Deletion is confirmed through the OS reader rather than the Infrastructure one used
            // above.
            Refused(await Get("/OS/GetOrganizationById?id=" + id));
        }

        [Fact]
        public async Task AMenuItemIsCreatedReadEditedAndDeleted()
        {
            var name = Unique("menu");
            // IsVisible 1 and a MenuUrl are sent along with the title, and the reply carries the
            // new ID.
            var menu = Ok(await Post(_admin, "/Infrastructure/_ResInfo", new() { ["MenuName"] = name, ["MenuTitle"] = "测试菜单", ["MenuUrl"] = "/Test/Index", ["IsVisible"] = "1" }));
            var id = menu.GetProperty("ID").GetString();

            var read = Ok(await Post(_admin, "/Infrastructure/_GetResInfo", new() { ["id"] = id }));
            Assert.Equal(("测试菜单", "/Test/Index"), (read.GetProperty("MenuTitle").GetString(), read.GetProperty("MenuUrl").GetString()));

            // The edit sends MenuName again along with the ID. MenuOrder goes out as the form
            // string "5" and comes back as the number 5.
            Ok(await Post(_admin, "/Infrastructure/_ResInfo", new() { ["ID"] = id, ["MenuName"] = name, ["MenuTitle"] = "改名菜单", ["MenuOrder"] = "5" }));
            read = Ok(await Post(_admin, "/Infrastructure/_GetResInfo", new() { ["id"] = id }));
            Assert.Equal(("改名菜单", 5), (read.GetProperty("MenuTitle").GetString(), read.GetProperty("MenuOrder").GetInt32()));

            Ok(await Post(_admin, "/Infrastructure/_ResDel", new() { ["id"] = id }));
            // Reading a deleted menu is refused with the service's not-found message.
            Refused(await Post(_admin, "/Infrastructure/_GetResInfo", new() { ["id"] = id }), "菜单不存在");
        }

        [Fact]
        public async Task ADictionaryEntryKeepsItsParsedParametersAndIsDeleted()
        {
            // Parameters are CRLF-separated key=value lines, with a trailing CRLF. Each line
            // splits at its first '=' only: beta keeps "x=y", and the base64 padding on gamma
            // survives.
            var dict = Ok(await Post(_admin, "/Infrastructure/_DictInfo", new() { ["Tag"] = Unique("tag"), ["Text"] = "测试字典", ["Parameters"] = "alpha=1\r\nbeta=x=y\r\ngamma=YWJjZA==\r\n" }));
            var id = dict.GetProperty("ID").GetString();

            // _DictStatus sets the status and replies with the whole entry. This test reads the
            // entry from that reply instead of fetching it separately.
            var read = Ok(await Post(_admin, "/Infrastructure/_DictStatus", new() { ["id"] = id, ["status"] = "2" }));
            var parameters = read.GetProperty("Parameters");
            Assert.Equal(("测试字典", 2, "1", "x=y", "YWJjZA=="), (read.GetProperty("Text").GetString(), read.GetProperty("Status").GetInt32(),
                parameters.GetProperty("alpha").GetString(), parameters.GetProperty("beta").GetString(), parameters.GetProperty("gamma").GetString()));

            Ok(await Post(_admin, "/Infrastructure/_DictDel", new() { ["id"] = id }));
            // Changing the status of a deleted entry is refused.
            Refused(await Post(_admin, "/Infrastructure/_DictStatus", new() { ["id"] = id, ["status"] = "1" }));
        }

        [Fact]
        public async Task ANoticeIsPublishedReadAndDeleted()
        {
            var title = Unique("notice");
            // The create reply is not used for the id; the notice is found in the list by its
            // unique title instead.
            Ok(await Post(_admin, "/Home/_NoticeInfo", new() { ["Title"] = title, ["Description"] = "通知正文", ["IsPublished"] = "1" }));

            // Single fails if the title is missing or appears twice in the notice list.
            var listed = Ok(await Get("/OS/GetNotices")).EnumerateArray().Single(n => n.GetProperty("Title").GetString() == title);
            var id = listed.GetProperty("ID").GetString();
            Assert.Equal("通知正文", Ok(await Get("/OS/GetNoticeById?id=" + id)).GetProperty("Description").GetString());

            Ok(await Post(_admin, "/Home/_NoticeDel", new() { ["id"] = id }));
            Refused(await Get("/OS/GetNoticeById?id=" + id));
        }

        [Fact]
        public async Task TheSiteNameIsSavedAndReadBack()
        {
            var name = Unique("站点");
            Ok(await Post(_admin, "/Infrastructure/_Setting", new() { ["Name"] = name, ["Status"] = "1" }));

            // The setting page is HTML, not a JSON reply, so its status code and text are checked
            // directly.
            var page = await _admin.GetAsync("/Infrastructure/Setting");
            Assert.Equal(HttpStatusCode.OK, page.StatusCode);
            // The text is HTML-decoded first, in case the page writes the Chinese characters of
            // the name as character entities.
            Assert.Contains(name, WebUtility.HtmlDecode(await page.Content.ReadAsStringAsync()));
        }

        [Fact]
        public async Task TheCacheIsReset()
        {
            // The key names two cache entries, separated by a comma.
            var json = await Post(_admin, "/Infrastructure/_CacheReset", new() { ["key"] = "Parameters_a,Parameters_b" });
            Ok(json);
            // Besides the success flag, the exact message text of the reply is expected.
            Assert.Equal("重置成功", json.GetProperty("Message").GetString());
        }

        [Fact]
        public async Task CaptchaLoginRefusesAWrongCode()
        {
            // A cookie container is needed to see the _vcrid_ cookie that the captcha request
            // sets, and later to see that no jwt cookie arrives.
            var cookies = new CookieContainer();
            using var client = _service.Host.CreateClient(cookies);

            var json = await Read(await client.GetAsync("/OS/GetValidate?user=admin"));
            Ok(json);
            Assert.Equal(1, json.GetProperty("Code").GetInt32());
            // Data is a base64 SVG image.
            var svg = Encoding.UTF8.GetString(Convert.FromBase64String(json.GetProperty("Data").GetString()));
            // Each digit of the code sits in its own text element, and joining the matches in
            // document order gives the number.
            var code = int.Parse(string.Concat(Regex.Matches(svg, @">(\d)</text>").Select(m => m.Groups[1].Value)));
            // The reply's Message equals the _vcrid_ cookie's value, which ties the captcha to
            // this client.
            Assert.Equal(json.GetProperty("Message").GetString(), cookies.GetCookies(_service.Host.BaseAddress)["_vcrid_"]?.Value);

            // code + 1 always differs from the real code (4271 becomes 4272), so the login must be
            // refused for the captcha.
            Refused(await Post(client, $"/OS/Login?user=admin&pwd=123456&code={code + 1}"), "验证码不正确");
            // No jwt cookie means the refused login issued no session.
            Assert.Null(cookies.GetCookies(_service.Host.BaseAddress)["jwt"]);
        }
    }
}

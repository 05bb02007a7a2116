/*
 * Runs the admin portal's second group of jobs against a shared service host whose web root is set
 * so uploads can be stored and fetched back. Tests build apps, menus, topics, areas and AI sources
 * through the portal's own requests and check them through the OS API, portal pages and JSON
 * replies. Two tests bring their own endpoints: a one-shot HttpListener stands in for an AI
 * source's API, and a second ServiceHost is configured as a deployment slave with a token.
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
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using DrabeNex.Dcc.Tests.Core;
using Xunit;
using static DrabeNex.Dcc.Tests.Service.ServiceReplies;

namespace DrabeNex.Dcc.Tests.Service
{
    /// <summary>
    /// One service for the part 2 tests, signed in as the seeded admin. The build output has no wwwroot, so the
    /// host is given one (ASPNETCORE_WEBROOT) for the uploads to land in and be served from.
    /// </summary>
    public sealed class AdminPortalPart2Service : AdminService
    {
        public AdminPortalPart2Service() : base(new Dictionary<string, string> { ["ASPNETCORE_WEBROOT"] = "wwwroot" }) { }
    }

    /// <summary>The admin portal's part 2 jobs (apps, inbox, areas, AI sources, uploads, deployment, terminal), through the running service.</summary>
    public class AdminPortalPart2Tests : IClassFixture<AdminPortalPart2Service>
    {
        private readonly AdminPortalPart2Service _service;
        private readonly HttpClient _admin;

        public AdminPortalPart2Tests(AdminPortalPart2Service service)
        {
            _service = service;
            _admin = service.Admin;
        }

        /// <summary>
        /// The qualified ServiceReplies.Post is needed here, since a plain Post inside the class
        /// would resolve to this method itself.
        /// </summary>
        private async Task<JsonElement> Post(string path, Dictionary<string, string> form = null) => await ServiceReplies.Post(_admin, path, form);

        /// <summary>
        /// Reads one string property from every element of a JSON array, such as each MenuName in a
        /// menu list.
        /// </summary>
        private static IEnumerable<string> Values(JsonElement list, string name) => list.EnumerateArray().Select(e => e.GetProperty(name).GetString());

        /// <summary>
        /// Builds an in-memory PNG of the given size in one colour, so uploads carry real image
        /// bytes whose size can be checked after cropping.
        /// </summary>
        private static byte[] Png(int width, int height)
        {
            using var image = new Image<Rgba32>(width, height, new Rgba32(200, 30, 30));
            using var stream = new MemoryStream();
            image.SaveAsPng(stream);
            return stream.ToArray();
        }

        [Fact]
        public async Task AnAppGetsAMenuThatIsBackedUpRestoredAndSeenByTheOsApi()
        {
            var appId = Unique("app");
            Ok(await Post("/Infrastructure/_AppInfo", new() { ["AppName"] = Unique("应用"), ["AppDesc"] = "测试应用", ["AppID"] = appId }));
            var menuName = Unique("menu");
            var menu = Ok(await Post("/Infrastructure/_AppResInfo", new() { ["AppId"] = appId, ["MenuName"] = menuName, ["MenuTitle"] = "应用菜单", ["MenuUrl"] = "/App/Index" }));
            var menuId = menu.GetProperty("ID").GetString();

            Assert.Equal(appId, Ok(await Post("/OS/GetAppByAppId?appId=" + appId)).GetProperty("AppID").GetString());
            // The admin's own user id comes from the session, because the menu lookup is made for
            // a given user.
            var userId = Ok(await Post("/OS/GetCurrentSession")).GetProperty("UserId").GetString();
            async Task<IEnumerable<string>> MenuNames() => Values(Ok(await Post($"/OS/GetAppMenusByAppId?appId={appId}&userId={userId}")), "MenuName");
            Assert.Contains(menuName, await MenuNames());

            // The backup is a JSON array of the app's menus; its raw bytes are kept and uploaded
            // as menus.json to restore the deleted menu.
            var backup = await _admin.GetAsync("/Infrastructure/AppResBackUp?appId=" + appId);
            Assert.Equal(HttpStatusCode.OK, backup.StatusCode);
            var file = await backup.Content.ReadAsByteArrayAsync();
            Assert.Contains(menuId, Values(JsonDocument.Parse(file).RootElement, "ID"));
            Ok(await Post("/Infrastructure/_AppResDel", new() { ["id"] = menuId }));
            // Deleting the menu first makes its return after the restore the proof that the
            // restore worked.
            Assert.DoesNotContain(menuName, await MenuNames());
            using var upload = new MultipartFormDataContent { { new StringContent(appId), "appId" }, { new ByteArrayContent(file), "file", "menus.json" } };
            Ok(await Read(await _admin.PostAsync("/Infrastructure/_AppResRestore", upload)));
            Assert.Contains(menuName, await MenuNames());

            // The AppsIndex URL answers with a redirect whose location ends in AppIndex.
            var old = await _admin.GetAsync("/Infrastructure/AppsIndex");
            Assert.Equal(HttpStatusCode.Redirect, old.StatusCode);
            Assert.EndsWith("/Infrastructure/AppIndex", old.Headers.Location!.OriginalString);
            Assert.Contains(appId, await Page(_admin, "/Desktop/AppManage?appid=" + appId));
        }

        [Fact]
        public async Task ATopicReachesTheInboxAndAnUnknownMessageCannotBeRead()
        {
            var userId = Ok(await Post("/OS/GetCurrentSession")).GetProperty("UserId").GetString();
            var title = Unique("topic");
            var topicJson = JsonSerializer.Serialize(new { Title = title, Icon = "fa fa-comment", UserIds = new[] { userId } });
            // The topic is submitted as JSON naming the admin as its only user, so it shows in the
            // admin's topic list.
            Ok(await Read(await _admin.PostAsync("/OS/SubmitTopic", new StringContent(topicJson, Encoding.UTF8, "application/json"))));

            var topics = Ok(await Post("/HMessage/_PageTopicData")).GetProperty("List");
            var topic = topics.EnumerateArray().Single(t => t.GetProperty("Title").GetString() == title);
            Assert.Equal("没有新消息", topic.GetProperty("Description").GetString());
            var topicId = topic.GetProperty("ID").GetString();

            // No HTTP action adds a topic message (only kernel modules do, see report): the topic is empty and nothing is unread.
            Assert.Empty(Ok(await Post("/HMessage/_PageTopicMessage", new() { ["topicId"] = topicId })).GetProperty("List").EnumerateArray());
            var count = Ok(await Post("/HMessage/_TopicMessageCount"));
            Assert.Equal((0, 0), (count.GetProperty("Count").GetInt32(), count.GetProperty("UnreadCount").GetInt32()));
            // A random message id is refused as a missing record, and a request without any id as
            // missing its identifier.
            Refused(await Post("/HMessage/_TopicMessageRead", new() { ["topicMessageId"] = Guid.NewGuid().ToString() }), "记录不存在");
            Refused(await Post("/HMessage/_TopicMessageRead"), "缺少标识");
        }

        [Fact]
        public async Task ARegionAndALinkedDataAreaAreCreatedAndListed()
        {
            var code = Unique("A");
            var area = Ok(await Post("/DataArea/_AreaInfo", new() { ["AreaName"] = "测试地区", ["AreaCode"] = code }));
            Assert.False(string.IsNullOrEmpty(area.GetProperty("ID").GetString()));
            Assert.Contains(code, Values(Ok(await Post("/DataArea/_GetAreaInfo")), "AreaCode"));
            Assert.Equal("测试地区", Ok(await Post("/DataArea/_GetAreaInfoByCode", new() { ["code"] = code })).GetProperty("AreaName").GetString());

            var name = Unique("区域");
            var dataArea = Ok(await Post("/DataArea/_DataArea", new() { ["Code"] = Unique("D"), ["Name"] = name }));
            var id = dataArea.GetProperty("ID").GetString();
            // Linking the data area to the region's code is what lets _GetDataAreaList find it by
            // actualAreaCode.
            Ok(await Post("/DataArea/_SetDataAreaLinkArea", new() { ["id"] = id, ["codes"] = code }));

            // The data area is then found three ways: by linked region code, by name keyword and
            // by its ID.
            Assert.Contains(id, Values(Ok(await Post("/DataArea/_GetDataAreaList", new() { ["actualAreaCode"] = code })), "ID"));
            Assert.Contains(id, Values(Ok(await Post("/DataArea/_PageDataAreaList", new() { ["kw"] = name })), "ID"));
            Assert.Equal(name, Ok(await Post("/DataArea/_GetDataAreaInfo", new() { ["id"] = id })).GetProperty("Name").GetString());
        }

        [Fact]
        public async Task AnAiDataSourceIsSavedListedSwitchedAndRun()
        {
            // A one-shot HttpListener on a free loopback port plays the AI source's API, answering
            // its single request with pong: followed by the request body.
            var port = LoopbackPort.Free();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var served = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                using var reader = new StreamReader(context.Request.InputStream);
                var reply = Encoding.UTF8.GetBytes("pong:" + await reader.ReadToEndAsync());
                context.Response.OutputStream.Write(reply);
                context.Response.Close();
            });

            var name = Unique("ai");
            // The source starts at status 1; after switching it to 2, the index must list it under
            // status 2 and not under 1.
            var saved = Ok(await Post("/AI/_DBConfigInfo", new() { ["Name"] = name, ["Code"] = "c1", ["Api"] = $"http://127.0.0.1:{port}/run", ["Parameters"] = "{\"q\":1}", ["Status"] = "1" }));
            var id = saved.GetProperty("ID").GetString();
            Assert.Contains(name, await Page(_admin, "/AI/Index?kw=" + name));

            Ok(await Post("/AI/_DBConfigStatus", new() { ["id"] = id, ["status"] = "2" }));
            Assert.Contains(name, await Page(_admin, $"/AI/Index?status=2&kw={name}"));
            Assert.DoesNotContain(name, await Page(_admin, $"/AI/Index?status=1&kw={name}"));

            // Running the source sends its Parameters text to Api, so the reply is pong: plus
            // {"q":1}, returned as a JSON string.
            Assert.Equal("pong:{\"q\":1}", Ok(await Post("/AI/_Query", new() { ["id"] = id })).GetString());
            // Awaiting the listener task surfaces any error it hit and makes sure the request was
            // served before the listener is disposed.
            await served;
        }

        [Fact]
        public async Task AnUploadedImageIsServedAndACroppedOneHasTheCropSize()
        {
            // A 6 by 4 image is uploaded as is and must be served back byte for byte from the
            // returned relative path.
            var png = Png(6, 4);
            using var upload = new MultipartFormDataContent { { new ByteArrayContent(png), "file", "dot.png" } };
            var reply = await Read(await _admin.PostAsync("/Upload/_UploadImage", upload));
            var url = reply.GetProperty("fileRelativePath").GetString();
            var served = await _admin.GetAsync(url);
            Assert.Equal(HttpStatusCode.OK, served.StatusCode);
            Assert.Equal(png, await served.Content.ReadAsByteArrayAsync());

            using var crop = new MultipartFormDataContent
            {
                { new ByteArrayContent(png), "avatar_file", "dot.png" },
                { new StringContent("{\"x\":1,\"y\":1,\"width\":3,\"height\":2,\"rotate\":0}"), "avatar_data" },
            };
            var cropped = await Read(await _admin.PostAsync("/Upload/_UploadAndCropImage", crop));
            // The crop reply reports success as state 200 and gives the new image's URL in result.
            Assert.Equal(200, cropped.GetProperty("state").GetInt32());
            using var image = Image.Load(await _admin.GetByteArrayAsync(cropped.GetProperty("result").GetString()));
            Assert.Equal((3, 2), (image.Width, image.Height));
        }

        [Fact]
        public async Task TheDeploymentChannelChecksTheRoleAndTheToken()
        {
            // Builds the JSON body for /Passage/Accept with a fixed ClientId and the token under
            // test.
            static StringContent Signal(string token) => new(JsonSerializer.Serialize(new { ClientId = "c1", Token = token }), Encoding.UTF8, "application/json");

            using var local = _service.Host.CreateClient();
            // The shared host has no slave deployment setting, and the request is refused with the
            // not-a-slave message.
            Refused(await Read(await local.PostAsync("/Passage/Accept", Signal(""))), "不是主从模式的从");

            // A second host is configured as a slave with token t1, using double underscores as
            // configuration section separators.
            using var host = new ServiceHost(new Dictionary<string, string>
            {
                ["OSConfig__Deployment__DeploymentType"] = "Slave",
                ["OSConfig__Deployment__Token"] = "t1",
            });
            using var slave = host.CreateClient();
            // A wrong token gets the token-incorrect refusal, and the right one is accepted.
            Refused(await Read(await slave.PostAsync("/Passage/Accept", Signal("t2"))), "Token不正确");
            Ok(await Read(await slave.PostAsync("/Passage/Accept", Signal("t1"))));
        }

        [Fact]
        public async Task TheNetworkIsCheckedAndNeverChangedHere()
        {
            var state = Ok(await Post("/Terminal/_CheckNetwork"));
            // Both flags must be JSON booleans; their values depend on the machine, so only the
            // kind is checked.
            foreach (var name in new[] { "netstate", "svrconn" })
                Assert.Contains(state.GetProperty(name).ValueKind, new[] { JsonValueKind.True, JsonValueKind.False });

            // Setting the network is expected to be refused with the save-failed message, so the
            // test never changes the machine's interfaces.
            Refused(await Post("/Terminal/_SetNetwork", new() { ["interfaceName"] = "eth0", ["ipAddress"] = "10.9.8.7", ["subnetMask"] = "255.255.255.0", ["gateway"] = "10.9.8.1" }), "保存失败");
        }
    }
}

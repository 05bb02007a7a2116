/*
 * Tests sign-in and token checks against one service process per class, run with the default
 * environment; RedisModeTests starts its own host with sessions kept in a local Redis. SignIn is
 * shared with other test classes. It loads the login page, posts the credentials and returns the
 * client, its cookie jar and the parsed reply without judging it, so refusals can be tested too.
 * Token signs a Session with the key the host read from its Config/Data/main.el, so tests can
 * choose the user type, issue time and timeout. WithToken sends that token in uid and jwt headers
 * on a client with no cookies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Authorization.Token;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Utility;
using Xunit;

namespace DrabeNex.Dcc.Tests.Service
{
    /// <summary>
    /// The fixture owns the host, so disposing the fixture stops the service process and removes
    /// its folder.
    /// </summary>
    public sealed class MemoryModeService : IDisposable
    {
        public ServiceHost Host { get; } = new ServiceHost();

        public void Dispose() => Host.Dispose();
    }

    public class SignInTests : IClassFixture<MemoryModeService>
    {
        private readonly ServiceHost _host;

        public SignInTests(MemoryModeService service)
        {
            _host = service.Host;
        }

        /// <summary>
        /// The login page must answer 200 before the credentials are posted, and the same cookie
        /// jar is kept for both requests.
        /// </summary>
        internal static async Task<(HttpClient, CookieContainer, JsonElement)> SignIn(ServiceHost host, string user, string password)
        {
            var cookies = new CookieContainer();
            var client = host.CreateClient(cookies);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/Home/Login")).StatusCode);
            var response = await client.PostAsync("/Home/SubmitLogin", new FormUrlEncodedContent(new Dictionary<string, string> { ["user"] = user, ["pwd"] = password }));
            var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
            return (client, cookies, json);
        }

        /// <summary>A session token signed with this service's own key, as the login would issue it.</summary>
        private string Token(int userType, DateTime issued, int timeoutMinutes)
        {
            // The key is read from this host's own copied folder, so the token is signed the way
            // this service signs.
            var host = File.ReadAllText(Path.Combine(_host.Folder, "Config", "Data", "main.el")).ToObject<TokenHost>();
            // Time holds the issue time converted by FormatUtility.DateTimeToInt, and Timeout is
            // the minutes the token lasts.
            var session = new Session { UserId = "u-test", Username = "tester", ClientId = "7", Status = 1, Timeout = timeoutMinutes, Time = FormatUtility.DateTimeToInt(issued) };
            // The tests below use user type 99 and user type 0; 0 is treated as an ordinary user.
            session.UserType = new List<int> { userType };
            return new TokenGenerator(host, EncryptionMode.RSA).GetToken(session);
        }

        private async Task<HttpResponseMessage> WithToken(string path, string jwt, HttpMethod method = null)
        {
            // A new client without cookies means the uid and jwt headers are the only identity
            // sent.
            using var client = _host.CreateClient();
            var request = new HttpRequestMessage(method ?? HttpMethod.Get, path);
            // The uid header matches the session's UserId, u-test.
            request.Headers.Add("uid", "u-test");
            request.Headers.Add("jwt", jwt);
            return await client.SendAsync(request);
        }

        [Fact]
        public async Task SeededAdminSignsInAndOpensTheAdminPortal()
        {
            var (client, cookies, json) = await SignIn(_host, "admin", "123456");

            Assert.False(json.GetProperty("IsError").GetBoolean());
            var sent = cookies.GetCookies(_host.BaseAddress);
            Assert.False(string.IsNullOrEmpty(sent["jwt"]?.Value));
            // The uid cookie must equal the Session.UserId in the reply.
            Assert.Equal(json.GetProperty("Data").GetProperty("Session").GetProperty("UserId").GetString(), sent["uid"]?.Value);
            var index = await client.GetAsync("/Home/Index");
            Assert.Equal(HttpStatusCode.OK, index.StatusCode);
            // The decoded page must contain the text expected for the seeded admin.
            Assert.Contains("超级管理员", WebUtility.HtmlDecode(await index.Content.ReadAsStringAsync()));
        }

        [Fact]
        public async Task AWrongPasswordIsRefusedWithoutASession()
        {
            var (_, cookies, json) = await SignIn(_host, "admin", "654321");

            Assert.True(json.GetProperty("IsError").GetBoolean());
            // A refused sign-in must leave no jwt cookie.
            Assert.Null(cookies.GetCookies(_host.BaseAddress)["jwt"]);
        }

        [Fact]
        public async Task WithoutASessionPagesGoToLoginAndTheApiAnswers401()
        {
            using var client = _host.CreateClient();

            var page = await client.GetAsync("/Home/Index");
            // The client follows no redirects, so the 302 and its Location can be checked.
            Assert.Equal(HttpStatusCode.Redirect, page.StatusCode);
            Assert.StartsWith("/Home/Login", page.Headers.Location!.OriginalString);
            // The API answers 401 instead of redirecting.
            Assert.Equal(HttpStatusCode.Unauthorized, (await client.PostAsync("/OS/GetCurrentSession", null)).StatusCode);
        }

        [Fact]
        public async Task ExpiredOrForgedTokensAreRefused()
        {
            // The token was issued two hours ago with a 60-minute timeout, so it ran out an hour
            // ago.
            var expired = Token(99, DateTime.Now.AddHours(-2), 60);
            Assert.Equal(HttpStatusCode.Unauthorized, (await WithToken("/OS/GetCurrentSession", expired, HttpMethod.Post)).StatusCode);

            var valid = Token(99, DateTime.Now, 60);
            // Only the text before the first dot is kept, with .AAAA in place of the rest.
            var forged = valid.Substring(0, valid.IndexOf('.')) + ".AAAA";
            Assert.Equal(HttpStatusCode.Unauthorized, (await WithToken("/OS/GetCurrentSession", forged, HttpMethod.Post)).StatusCode);
            // The unaltered token passes, which shows the two refusals came from the expiry and
            // the alteration.
            Assert.Equal(HttpStatusCode.OK, (await WithToken("/OS/GetCurrentSession", valid, HttpMethod.Post)).StatusCode);
        }

        [Fact]
        public async Task AnOrdinaryUserHasTheUserPolicyButNotTheAdminOne()
        {
            var user = Token(0, DateTime.Now, 60);

            Assert.Equal(HttpStatusCode.OK, (await WithToken("/OS/GetCurrentSession", user, HttpMethod.Post)).StatusCode);
            var page = await WithToken("/Home/Index", user);
            // An ordinary user is sent to /Home/Error, not to the login page.
            Assert.Equal(HttpStatusCode.Redirect, page.StatusCode);
            Assert.StartsWith("/Home/Error", page.Headers.Location!.OriginalString);
        }

        [Fact]
        public async Task ATokenGivesBackItsSessionDataAsWrittenAndNoRoleWhereThereWasNone()
        {
            var host = File.ReadAllText(Path.Combine(_host.Folder, "Config", "Data", "main.el")).ToObject<TokenHost>();
            var session = new Session { UserId = "u-test", Username = "tester", ClientId = "7", Status = 1, Timeout = 60, Time = FormatUtility.DateTimeToInt(DateTime.Now) };
            // A Data entry is put in the session so it can be checked after the round trip.
            session.Data["HandleTel"] = "+86 13800000000";
            var reply = await WithToken("/OS/GetCurrentSession", new TokenGenerator(host, EncryptionMode.RSA).GetToken(session), HttpMethod.Post);

            var read = JsonDocument.Parse(await reply.Content.ReadAsStringAsync()).RootElement.GetProperty("Data");
            Assert.Equal("+86 13800000000", read.GetProperty("Data").GetProperty("HandleTel").GetString());
            // No UserType was set on this session, and the reply must list no roles.
            Assert.Equal(0, read.GetProperty("Roles").GetArrayLength());
        }
    }

    /// <summary>
    /// No fixture is used here: the test starts and disposes its own host.
    /// </summary>
    public class RedisModeTests
    {
        [Fact]
        public async Task SignInWorksWithSessionsInRedis()
        {
            // Each run gets a new Guid in the key prefix, so keys don't clash with other runs on
            // the same Redis.
            using var host = new ServiceHost(new Dictionary<string, string>
            {
                ["OSConfig__Redis__MemoryCacheMode"] = "false",
                ["OSConfig__Redis__Host"] = "127.0.0.1",
                ["OSConfig__Redis__Port"] = "6379",
                ["OSConfig__Redis__Prefix"] = "dcc-test-" + Guid.NewGuid().ToString("N") + ":",
            });

            var (client, _, json) = await SignInTests.SignIn(host, "admin", "123456");

            Assert.False(json.GetProperty("IsError").GetBoolean(), json.ToString());
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/Home/Index")).StatusCode);
        }
    }
}

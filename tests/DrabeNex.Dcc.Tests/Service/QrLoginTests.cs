/*
 * Runs a QR sign-in from end to end against two processes: the mini-program API built from
 * stubs/MiniProgramApi, on a free loopback port, and a ServiceHost whose OSConfig__HMBOSMPApi
 * points at it. The admin binds a WeChat openId and then a qq one. A fresh visitor then fetches a
 * login code, whose UserID keys the rest of the flow. The scan is posted straight to the
 * mini-program API, and the visitor polls the service for the Openid and signs in with it. The
 * mini-program process is killed in finally, so it ends even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using DrabeNex.Dcc.Tests.Core;
using Xunit;

namespace DrabeNex.Dcc.Tests.Service
{
    /// <summary>
    /// QR login through the mini-program sign-in API stand-in (stubs/MiniProgramApi), which the
    /// service reaches at OSConfig.HMBOSMPApi.
    /// </summary>
    public class QrLoginTests
    {
        [Fact]
        public async Task AScannedCodeSignsInTheBoundAccount()
        {
            // The trailing slash lets relative paths such as ThirdPart/Scan resolve beneath this
            // base address.
            var mpApi = $"http://127.0.0.1:{LoopbackPort.Free()}/";
            var testBin = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            // AppContext.BaseDirectory ends in a separator, so trimming it makes Parent the
            // configuration folder; for example …/bin/Debug/net10.0/ gives Debug.
            var configuration = new DirectoryInfo(testBin).Parent!.Name;
            // Five levels up from the test output folder (net10.0, configuration, bin, project,
            // tests) is the folder holding stubs, so the mini-program build of the same
            // configuration is used.
            var standIn = Path.GetFullPath(Path.Combine(testBin, "../../../../../stubs/MiniProgramApi/bin", configuration, "net10.0"));
            using var mp = Process.Start(new ProcessStartInfo("dotnet", $"MiniProgramApi.dll --urls {mpApi}") { WorkingDirectory = standIn, UseShellExecute = false, RedirectStandardOutput = true })!;
            try
            {
                // The host is made inside try, so a failed start still reaches the Kill in
                // finally.
                using var host = new ServiceHost(new Dictionary<string, string> { ["OSConfig__HMBOSMPApi"] = mpApi });
                using var direct = new HttpClient { BaseAddress = new Uri(mpApi) };
                // This polls for up to 20 seconds until a POST connects. Any HTTP status counts as
                // ready, because only a failed connection throws. The SpinUntil result is ignored,
                // so on timeout the test carries on.
                SpinWait.SpinUntil(() => { try { direct.PostAsync("ThirdPart/SendMpBindMessage", null).Wait(); return true; } catch (AggregateException) { return false; } }, 20000);

                var (admin, _, _) = await SignInTests.SignIn(host, "admin", "123456");
                // No thirdType is given here; the later sign-in uses type wx with this openId.
                var bound = await admin.PostAsync("/Account/_BindWechat", new FormUrlEncodedContent(new Dictionary<string, string> { ["openId"] = "wx-admin", ["nickName"] = "管理员" }));
                Assert.Equal("绑定成功", JsonDocument.Parse(await bound.Content.ReadAsStringAsync()).RootElement.GetProperty("Message").GetString());
                // A binding of another kind is kept apart and leaves the WeChat one as it is.
                bound = await admin.PostAsync("/Account/_BindWechat", new FormUrlEncodedContent(new Dictionary<string, string> { ["openId"] = "qq-admin", ["nickName"] = "管理员", ["thirdType"] = "qq" }));
                Assert.Equal("绑定成功", JsonDocument.Parse(await bound.Content.ReadAsStringAsync()).RootElement.GetProperty("Message").GetString());

                // The visitor has its own cookie jar, so the session that /Home/Index needs comes
                // only from the third-party login below.
                var cookies = new CookieContainer();
                using var visitor = host.CreateClient(cookies);
                var code = JsonDocument.Parse(await visitor.GetStringAsync("/Account/UserGetLoginQRCode")).RootElement.GetProperty("Data");
                var userId = code.GetProperty("UserID").GetString();
                Assert.False(string.IsNullOrEmpty(code.GetProperty("QrCodeImageBase64").GetString()));
                // Before any scan, the result check must answer with IsError set.
                var before = JsonDocument.Parse(await visitor.GetStringAsync("/Account/UserCheckLoginResult?userid=" + userId)).RootElement;
                Assert.True(before.GetProperty("IsError").GetBoolean());

                // The scan goes to the mini-program API, not the service, and pairs the code's
                // UserID with the bound openId.
                await direct.PostAsync("ThirdPart/Scan", new StringContent(JsonSerializer.Serialize(new { userid = userId, openid = "wx-admin" }), Encoding.UTF8, "application/json"));
                var scanned = JsonDocument.Parse(await visitor.GetStringAsync("/Account/UserCheckLoginResult?userid=" + userId)).RootElement;
                var openId = scanned.GetProperty("Data").GetProperty("Openid").GetString();
                // The Openid the service reported is what the login submits, so a wrong pairing
                // fails here.
                var login = await visitor.PostAsync("/Home/SubmitThirdPartLogin", new FormUrlEncodedContent(new Dictionary<string, string> { ["type"] = "wx", ["openid"] = openId! }));

                Assert.False(JsonDocument.Parse(await login.Content.ReadAsStringAsync()).RootElement.GetProperty("IsError").GetBoolean());
                // /Home/Index answers 200 only with a session; without one it redirects, as
                // SignInTests shows.
                Assert.Equal(HttpStatusCode.OK, (await visitor.GetAsync("/Home/Index")).StatusCode);
            }
            finally
            {
                // Kill(true) also ends any child processes of the dotnet process.
                mp.Kill(true);
            }
        }
    }
}

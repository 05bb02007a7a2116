// Stand-in for the mini-program sign-in API (an outside WeChat sign-in service) that the service
// reaches at OSConfig.HMBOSMPApi: it issues login QR codes, reports whether one was scanned, and
// accepts bind messages. A scan is made with POST ThirdPart/Scan {userid, openid}, standing in for
// the phone. Replies have the shape the service reads: IsError, Code, Message, Data.
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json.Nodes;

var app = WebApplication.CreateBuilder(args).Build();
var scans = new ConcurrentDictionary<string, string>();

object Ok(object data) => new { IsError = false, Code = 200, Message = "", Data = data };
object Fail(string message) => new { IsError = true, Code = 500, Message = message, Data = (object)null };

app.MapPost("/ThirdPart/UserGetLoginQRCode", () =>
{
    var id = Guid.NewGuid().ToString("N");
    var svg = $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"240\" height=\"40\"><text x=\"4\" y=\"26\" font-size=\"12\">{id}</text></svg>";
    return Results.Json(Ok(new { UserID = id, QrCodeImageBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(svg)) }));
});

app.MapPost("/ThirdPart/Scan", async (HttpRequest request) =>
{
    var body = await request.ReadFromJsonAsync<JsonObject>() ?? new JsonObject();
    scans[(string)body["userid"]!] = (string)body["openid"]!;
    return Results.Json(Ok(null));
});

app.MapPost("/ThirdPart/UserCheckLoginResult", async (HttpRequest request) =>
{
    var body = await request.ReadFromJsonAsync<JsonObject>();
    var userId = (string)body?["userid"];
    return scans.TryRemove(userId ?? "", out var openId)
        ? Results.Json(Ok(new { AppID = "mp-standin", Openid = openId, Unionid = openId }))
        : Results.Json(Fail("用户未扫码"));
});

app.MapPost("/ThirdPart/SendMpBindMessage", () => Results.Json(Ok(null)));

app.Run();

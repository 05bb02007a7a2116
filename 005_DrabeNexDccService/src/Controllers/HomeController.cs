/*
 * Serves the admin console's home and notice pages, the login and logout flow, single sign-on
 * redirects to registered apps, and a version query to a local helper process. Page actions build
 * a model, fill it through RenderOutputBaseModel and render a view. JSON actions check their
 * input, call a service from Kernel.ServiceFinder and wrap the outcome in AjaxResult or DTOResult.
 * Login takes two calls: GetValidateCode picks a verification channel per user and stores the
 * validator's request id in the _vcrid_ cookie, then a submit action calls Kernel.Authorization
 * and on success writes the jwt and uid cookies that Logout later expires. Most actions need the
 * RequireAdminRole policy; the login, third-party and Error actions accept anonymous callers.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Extends;
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Contracts.HGet;
using DrabeNex.DccService.Framework.Contracts.Message;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Utility;
using DrabeNex.DccService.Models;
using DrabeNex.DccService.Models.Home;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace DrabeNex.DccService.Controllers
{
    public class HomeController : BaseController
    {
        /// <summary>
        /// Used only by the login actions, to read the caller's remote IP address for the kernel
        /// login; an empty string is passed when there is no context or address.
        /// </summary>
        private readonly IHttpContextAccessor _accessor;
        public HomeController(IHttpContextAccessor accessor)
        {
            this._accessor = accessor;
        }


        [Authorize(Policy = "RequireAdminRole")]
        [HttpGet]
        public ActionResult Index()
        {
            // Renders the console start page with only the shared base data filled in.
            var m = new BaseModel();
            this.RenderOutputBaseModel(m, true);
            return View(m);
        }

        /// <summary>
        /// Single sign-on hand-off: once the app is enabled, the user is signed in and the target
        /// is local or on one of the app's hosts, it appends pm=userId.t.sign to the target and
        /// redirects there.
        /// </summary>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AuthRes(string appId, string url)
        {
            var su = Kernel.ServiceFinder.GetService<AppService>().SingleAppByAppId(appId);
            // A missing app and any status other than 1 are both rejected; the ?? 0 makes a null
            // status count as disabled.
            if (su == null || (su?.Status ?? 0) != 1)
            {
                return Content("找不到应用，或者应用已停用");
            }
            // The user id comes from the current online session, so a missing session or blank id
            // stops the hand-off before any token is fetched or signed.
            var userId = this.CurOnline?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return Content("用户未登录，或者用户登录已过期");
            }
            // The signed user id goes back only to this site or to the host of the app's domain,
            // address or home page.
            var hosts = new[] { Request.Host.Host, su.Domain, su.BaseUrl, su.HomePage }.Where(a => !string.IsNullOrWhiteSpace(a))
                .Select(a => Uri.TryCreate(a, UriKind.Absolute, out var own) ? own.Host : a.Trim());
            // A relative local path passes through IsLocalUrl. Otherwise the url must parse as
            // absolute and its host must match an allowed host, ignoring case: a bare hostname in
            // Domain matches as is, a full address in BaseUrl or HomePage by its host part. A null
            // or unparsable url fails both tests and gets the error text.
            if (!Url.IsLocalUrl(url) && !(Uri.TryCreate(url, UriKind.Absolute, out var target) && hosts.Contains(target.Host, StringComparer.OrdinalIgnoreCase)))
            {
                return Content("跳转地址不属于该应用");
            }
            // The user's current auth token is fetched here so it becomes part of the signed
            // string.
            var token = Kernel.Authorization.GetAuthoToken(userId);
            int t = FormatUtility.DateTimeToInt(DateTime.Now);
            // The fields are joined with '|' before hashing: appId a1, key k, user u1, token tk
            // and t 123 give the MD5 of "a1|k|u1|tk|123", so changing any one field changes the
            // signature.
            var sign = SecurityUtility.ToMD5($"{appId}|{su.AppSecurityKey}|{this.CurOnline?.UserId}|{token}|{t}");
            // Keeps an existing query string: /app/home becomes /app/home?pm=..., while
            // /app/home?x=1 becomes /app/home?x=1&pm=....
            var s = url.Contains('?') ? "&" : "?";
            var tourl = $"{url}{s}pm={this.CurOnline?.UserId}.{t}.{sign}";
            return Redirect(tourl);
        }
        [Authorize(Policy = "RequireAdminRole")]
        [HttpGet]
        public ActionResult KernelApiDoc(string kernel)
        {
            var m = new BaseModel();
            this.RenderOutputBaseModel(m, true);
            // The requested kernel name reaches the view through ViewBag and is not checked here.
            this.ViewBag.Kernel = kernel;
            return View(m);
        }

        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult NoticeIndex(string kw, int? docType, int? emergency, int? ispublished, int? isarchive, int? pageIndex, int? pageSize)
        {
            // The model carries the keyword and paging values and exposes the Pager that is handed
            // to the service query; each returned notice is wrapped in a VM before being added to
            // Results.
            var m = new NoticeIndexModel(kw, pageIndex, pageSize);
            var search = Kernel.ServiceFinder.GetService<SupportService>();
            var arr = search.PageNoticeList(m.Pager, docType, emergency, ispublished, isarchive, kw);
            foreach (var i in arr)
            {
                var vm = new VM<Sys_Notice>(i);
                m.Results.Add(vm);
            }

            this.RenderOutputBaseModel(m, true);
            return View(m);
        }

        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult NoticeInfo(string id, string copyfromid)
        {
            var m = new NoticeInfoModel();
            this.RenderOutputBaseModel(m, true);

            // With no id the view renders with an empty Result. An id that matches nothing yields
            // a fresh Sys_Notice instead of null, so the view still gets an object.
            if (string.IsNullOrEmpty(id))
                return View(m);
            m.Result = Kernel.ServiceFinder.GetService<SupportService>().SingleNotice(id) ?? new Sys_Notice();
            return View(m);
        }

        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult NoticeShow(string id, string copyfromid)
        {
            var m = new NoticeInfoModel();
            this.RenderOutputBaseModel(m, true);

            // Loads the notice exactly as NoticeInfo does; only the rendered view differs.
            if (string.IsNullOrEmpty(id))
                return View(m);
            m.Result = Kernel.ServiceFinder.GetService<SupportService>().SingleNotice(id) ?? new Sys_Notice();
            return View(m);
        }

        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public JsonResult _NoticeInfo(Sys_Notice model)
        {
            // Title and description are both required. A posted ID selects update, and an empty
            // one selects insert.
            if (string.IsNullOrEmpty(model.Title) || string.IsNullOrEmpty(model.Description))
                return Json(AjaxResult.Error("缺少参数", 500));
            if (!string.IsNullOrEmpty(model.ID))
            {
                // RenderInputBaseModel runs on the posted model in both branches, before the
                // service saves it.
                this.RenderInputBaseModel(model, true);
                var rdto = Kernel.ServiceFinder.GetService<SupportService>().UpdateNotice(model);
                return DTOResult(rdto);
            }
            else
            {
                this.RenderInputBaseModel(model, true);
                var rdto = Kernel.ServiceFinder.GetService<SupportService>().InsertNotice(model);
                return DTOResult(rdto);
            }
        }

        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public JsonResult _NoticeDel(string id)
        {
            // Delete, publish and archive each refuse an empty id and otherwise return the
            // service's DTO through DTOResult.
            if (string.IsNullOrEmpty(id))
                return Json(AjaxResult.Error("缺少通知公告标识", 500));
            var service = Kernel.ServiceFinder.GetService<SupportService>();
            var rdto = service.DeleteNotice(id);
            return DTOResult(rdto);
        }

        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public JsonResult _NoticePublished(string id, int status)
        {
            if (string.IsNullOrEmpty(id))
                return Json(AjaxResult.Error("缺少通知公告标识", 500));
            // RenderInputBaseModel is called with no model here, and its return value goes to the
            // service along with the id and the requested status.
            var ohters = this.RenderInputBaseModel(null, true);
            var rdto = Kernel.ServiceFinder.GetService<SupportService>().ChangeNoticePublished(id, status, ohters);
            return DTOResult(rdto);
        }

        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public JsonResult _NoticeArchived(string id, int status)
        {
            if (string.IsNullOrEmpty(id))
                return Json(AjaxResult.Error("缺少通知公告标识", 500));
            var ohters = this.RenderInputBaseModel(null, true);
            var rdto = Kernel.ServiceFinder.GetService<SupportService>().ChangeNoticeArchive(id, status, ohters);
            return DTOResult(rdto);
        }

        [AllowAnonymous]
        public ActionResult Login(string url = "")
        {
            #region 系统初始化
            // First-run seeding happens on the login page. If no system info record exists, one is
            // saved; if no super administrator exists, one is created, so a fresh database has an
            // account to sign in with.
            var svr = Kernel.ServiceFinder.GetService<SysInfoService>();
            if (svr.SingleInfo() == null)
            {
                svr.SaveApp(new Sys_Info
                {
                    Name = "示例科技",
                    AddTime = DateTime.Now,
                    DataAreaEnabled = 2,
                    Status = 1
                });
            }
            var usersvr = Kernel.ServiceFinder.GetService<UserService>();
            // SingleBySupperAdmin guards the insert, so the account is added only while none
            // exists. The seeded user has LoginType 99, the value that SubmitLogin exempts from
            // the app membership check.
            if (usersvr.SingleBySupperAdmin() == null)
            {
                usersvr.AddUser(new Sys_User
                {
                    LoginName = "admin",
                    Password = "123456",
                    AddTime = DateTime.Now,
                    AddId = "initer",
                    AddName = "initer",
                    DisplayName = "超级管理员",
                    LoginType = 99,
                    Status = 1
                }, 10000);
            }
            #endregion //系统初始化
            // A configured external login page takes precedence and skips the built-in view
            // entirely.
            if (!string.IsNullOrEmpty(OSRuntime.SysInfo.LoginPage))
                return Redirect(OSRuntime.SysInfo.LoginPage);
            var m = new LoginModel();
            this.RenderOutputBaseModel(m, true, "");
            // Without an explicit return url, the referrer is used unless it is empty or is itself
            // a login page, which would send the user back here. Otherwise the user returns to
            // /Home/Index after login.
            if (string.IsNullOrEmpty(url))
            {
                var urlRef = UrlReferrer();
                if (!string.IsNullOrEmpty(urlRef) && !urlRef.Contains("/Home/Login") && !urlRef.Contains("/Desktop/Login"))
                {
                    url = urlRef;
                }
                else
                    url = "/Home/Index";
            }
            this.ViewBag.Url = url;
            return View(m);
        }

        [AllowAnonymous]
        public JsonResult GetValidateCode(string user)
        {
            // The Code on each success tells the channels apart: 2 for SMS, 3 for email and 1 for
            // an image, and only the image case carries Data, the Base64 picture.
            if (string.IsNullOrEmpty(user))
            {
                return Json(AjaxResult.Error("请输入账户\\工号\\手机号\\邮箱", 500));
            }
            // An unknown or disabled login name ends the call before any code is generated or
            // sent.
            var userInfo = Kernel.ServiceFinder.GetService<UserService>().GetUserByLoginName(user);
            if (userInfo == null)
            {
                return Json(AjaxResult.Error("账户不存在或已禁用", 500));
            }
            var logType = GetUserLoginValidatorType(userInfo);
            if (logType == LoginValidatorType.SMS)
            {
                // SMS codes have length 6 and go to HandleTel; the callback passes the built
                // message to Kernel.MessageGarden for delivery.
                var validRays = Kernel.Authorization.GetLoginValidator(LoginValidatorType.SMS).SendCode(userInfo.HandleTel, 6, (c) =>
                {
                    Kernel.MessageGarden.SendMessage(OVMessage.BuildWith(c));
                });
                if (validRays.IsError)
                {
                    return Json(validRays);
                }
                var postResult = AjaxResult.Success("验证码已发送到您的手机号中");
                postResult.Code = 2;
                // The validator's RequestID is kept in the _vcrid_ cookie for 15 minutes, so a
                // later request from this browser carries it back.
                this.WriteCookie("_vcrid_", validRays.Data.RequestID, DateTime.Now.AddMinutes(15));
                return Json(postResult);
            }
            else if (logType == LoginValidatorType.Email)
            {
                // Email codes are addressed by LoginName rather than by the user's Email field.
                var validRays = Kernel.Authorization.GetLoginValidator(LoginValidatorType.Email).SendCode(userInfo.LoginName, 6, (c) =>
                  {
                      Kernel.MessageGarden.SendMessage(OVMessage.BuildWith(c));
                  });
                if (validRays.IsError)
                {
                    return Json(validRays);
                }
                var postResult = AjaxResult.Success("验证码已发送到您的邮箱中");
                postResult.Code = 3;
                this.WriteCookie("_vcrid_", validRays.Data.RequestID, DateTime.Now.AddMinutes(15));
                return Json(postResult);
            }
            else
            {
                // The image path uses length 4 and no delivery callback, because the picture
                // itself goes back in the response.
                var validRays = Kernel.Authorization.GetLoginValidator(LoginValidatorType.Image).SendCode(userInfo.LoginName, 4, null);
                if (validRays.IsError)
                {
                    return Json(validRays);
                }
                var postResult = AjaxResult.Success(validRays.Data.Base64Content, "ok");
                postResult.Code = 1;
                this.WriteCookie("_vcrid_", validRays.Data.RequestID, DateTime.Now.AddMinutes(15));
                return Json(postResult);
            }
        }

        [AllowAnonymous]
        public JsonResult SubmitLogin(string user, string pwd)
        {
            // Status 2 means disabled. LoginType 99, the seeded super admin, skips the check that
            // the user belongs to at least one app.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(pwd))
                return Json(AjaxResult.Error("缺少用户名或密码", 500));
            var uinfo = Kernel.ServiceFinder.GetService<UserService>().GetUserByLoginName(user);
            // An unknown login name gets the same account-and-password mismatch message as other
            // failures, rather than saying the account does not exist.
            if (uinfo == null)
            {
                return Json(AjaxResult.Error("账户密码不匹配", 500));
            }
            if (uinfo.Status == 2)
            {
                return Json(AjaxResult.Error("当前账号已停用", 500));
            }
            if (uinfo.LoginType != 99)
            {
                var findApps = Kernel.ServiceFinder.GetService<AppUserService>().GetAllByUserId(uinfo.ID);
                if (findApps.Count == 0)
                {
                    return Json(AjaxResult.Error("当前账号未激活", 500));
                }
            }
            var ip = this._accessor.HttpContext?.Connection.RemoteIpAddress?.ToString() ?? "";
            var srh = new HttpRequestAnalysiser();
            // The session timeout handed to the kernel is 60 × 24 = 1440 minutes, one day.
            int reasonableTimeOutMinutes = 60 * 24;
            var result = Kernel.Authorization.Login(user, pwd, ip, srh, reasonableTimeOutMinutes);
            if (result.LoginStatus != LoginStatus.Success)
            {
                return Json(AjaxResult.Error(result.Message, 500));
            }
            // Both cookies get a year-9999 expiry so they outlive the browser session; Logout
            // removes them by rewriting them with a past date.
            this.WriteCookie("jwt", result.Token, new DateTime(9999, 1, 1));
            this.WriteCookie("uid", result.Session.UserId, new DateTime(9999, 1, 1));
            return Json(AjaxResult.Success(result, "ok"));
        }
        [AllowAnonymous]
        public JsonResult SubmitThirdPartLogin(string type, string openid)
        {
            // Finds the binding by type and openid, then applies the same disabled and app
            // membership checks as SubmitLogin; a missing binding and a missing user return the
            // same message.
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(openid))
                return Json(AjaxResult.Error("用户授权登录失败", 500));
            var thirdUser = Kernel.ServiceFinder.GetService<UserService>().SingleThirdParty(type, "", openid);
            if (thirdUser == null)
            {
                return Json(AjaxResult.Error("当前用户未绑定微信，请绑定后再使用扫码登录。", 500));
            }
            var uinfo = Kernel.ServiceFinder.GetService<UserService>().GetUserById(thirdUser.UserId);
            if (uinfo == null)
            {
                return Json(AjaxResult.Error("当前用户未绑定微信，请绑定后再使用扫码登录。", 500));
            }
            if (uinfo.Status == 2)
            {
                return Json(AjaxResult.Error("当前账号已停用", 500));
            }
            if (uinfo.LoginType != 99)
            {
                var findApps = Kernel.ServiceFinder.GetService<AppUserService>().GetAllByUserId(uinfo.ID);
                if (findApps.Count == 0)
                {
                    return Json(AjaxResult.Error("当前账号未激活", 500));
                }
            }
            var ip = this._accessor.HttpContext?.Connection.RemoteIpAddress?.ToString() ?? "";
            var srh = new HttpRequestAnalysiser();
            int reasonableTimeOutMinutes = 60 * 24;
            var result = Kernel.Authorization.ThirdPartyLogin(uinfo.LoginName, openid, ip, srh,"wx", reasonableTimeOutMinutes);
            if (result.LoginStatus != LoginStatus.Success)
            {
                return Json(AjaxResult.Error(result.Message, 500));
            }

            this.WriteCookie("jwt", result.Token, new DateTime(9999, 1, 1));
            this.WriteCookie("uid", result.Session.UserId, new DateTime(9999, 1, 1));
            return Json(AjaxResult.Success(result, "ok"));
        }
        [AllowAnonymous]
        public JsonResult SubmitLoginSimple(string user, string pwd)
        {
            // Goes straight to the kernel login without the status and app membership checks that
            // SubmitLogin makes, then writes the same jwt and uid cookies.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(pwd))
                return Json(AjaxResult.Error("缺少用户名或密码", 500));
            var ip = this._accessor.HttpContext?.Connection.RemoteIpAddress?.ToString() ?? "";
            var srh = new HttpRequestAnalysiser();
            int reasonableTimeOutMinutes = 60 * 24;
            var result = Kernel.Authorization.Login(user, pwd, ip, srh, reasonableTimeOutMinutes);
            if (result.LoginStatus != LoginStatus.Success)
            {
                return Json(AjaxResult.Error(result.Message, 500));
            }
           
            this.WriteCookie("jwt", result.Token, new DateTime(9999, 1, 1));
            this.WriteCookie("uid", result.Session.UserId, new DateTime(9999, 1, 1));

            return Json(AjaxResult.Success(result, "ok"));
        }
        /// <summary>
        /// 获取用户验证登录的验证方式
        /// </summary>
        /// <param name="userInfo">用户对象</param>
        /// <returns>用户验证登录的验证方式</returns>
        private static LoginValidatorType GetUserLoginValidatorType(Sys_User userInfo)
        {
            // Only users whose LoginType is not 1, with a configured AdminValidCodeModeSeqencing
            // list, get a choice; everyone else gets the image code. The list is read left to
            // right and the first usable entry wins. SMS needs a user phone and an SMS KeyId; the
            // third entry needs a user email and a mail server. Example: "短信验证,图片验证" for a user
            // with no phone skips SMS and returns Image.
            if (userInfo.LoginType != 1 && !string.IsNullOrWhiteSpace(OSRuntime.SysInfo.AdminValidCodeModeSeqencing))
            {

                var arrSequencing = OSRuntime.SysInfo.AdminValidCodeModeSeqencing.Split(',');
                foreach (var type in arrSequencing)
                {
                    // Blank entries from doubled or trailing commas are skipped, and unrecognised
                    // names fall through the chain unmatched.
                    if (string.IsNullOrWhiteSpace(type)) { }
                    else if (type == "图片验证")
                    {
                        return LoginValidatorType.Image;
                    }
                    else if (type == "短信验证")
                    {
                        if (!string.IsNullOrEmpty(userInfo.HandleTel) && !string.IsNullOrEmpty(OSRuntime.SysInfo.SMS.KeyId))
                        {
                            return LoginValidatorType.SMS;
                        }
                    }
                    else if (type == "行为验证")
                    {
                        if (!string.IsNullOrEmpty(userInfo.Email) && !string.IsNullOrEmpty(OSRuntime.SysInfo.Email.Server))
                        {
                            return LoginValidatorType.Email;
                        }
                    }
                }

                // Reached when no entry in the list qualified for this user.
                return LoginValidatorType.Image;
            }

            return LoginValidatorType.Image;
        }
        public ActionResult Logout(string url = "/Home/Login")
        {
            // Cookies are expired only for an authenticated caller: both are overwritten empty
            // with a date a week in the past.
            if (this.IsAuthenticated)
            {
                this.WriteCookie("jwt", "", DateTime.Now.AddDays(-7));
                this.WriteCookie("uid", "", DateTime.Now.AddDays(-7));
            }
            // A configured login page overrides the url argument, including its default.
            var lurl = OSRuntime.SysInfo.LoginPage;
            if (string.IsNullOrWhiteSpace(lurl))
                lurl = url;
            return Redirect(lurl);
        }
        [AllowAnonymous]
        public JsonResult _ThirdPartyLogin(string openId, string thirdPartyType = "wx")
        {
            // Unlike SubmitThirdPartLogin, this requires the binding's Status to be 1, passes the
            // given provider type to the kernel, skips the disabled and app membership checks, and
            // writes no cookies. The caller receives the login result, token included, in the
            // JSON.
            var thirdUser = Kernel.ServiceFinder.GetService<UserService>().SingleThirdParty(thirdPartyType, "", openId);
            if (thirdUser == null || thirdUser.Status != 1)
            {
                return Json(AjaxResult.Error("当前微信用户未绑定系统用户，或绑定信息已被禁用", 500));
            }
            var userInfo = Kernel.ServiceFinder.GetService<UserService>().GetUserById(thirdUser.UserId);
            if (userInfo == null)
            {
                return Json(AjaxResult.Error("用户不存在", 500));
            }
            var ip = this._accessor.HttpContext?.Connection.RemoteIpAddress?.ToString() ?? "";
            var srh = new HttpRequestAnalysiser();
            var result = Kernel.Authorization.ThirdPartyLogin(userInfo.LoginName, openId, ip, srh, thirdPartyType, 60 * 24);
            if (result.LoginStatus != LoginStatus.Success)
            {
                return Json(AjaxResult.Error(result.Message, 500));
            }
            return Json(AjaxResult.Success(result, "ok"));
        }
        #region 个人密码修改
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult ModPassword()
        {
            // The password change page reuses LoginModel for its base data.
            var m = new LoginModel();
            this.RenderOutputBaseModel(m, true, "");
            return View(m);
        }
        #endregion
        #region 系统内部API
        [AllowAnonymous]
        public ActionResult Error(string message, string title = "", int code = 404, string url = "")
        {
            // Parses url as key:value pairs separated by ';', so "a:1;b:2" gives {a:1, b:2}. A
            // piece that does not split into exactly two parts, such as "x" or "h:1:2", is
            // dropped. A repeated key makes Dictionary.Add throw.
            var urlParams = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(url))
            {
                var arr = url.Split(';');
                if (arr != null && arr.Length > 0)
                {
                    foreach (var item in arr)
                    {
                        var items = item.Split(':');
                        if (items.Length == 2)
                        {
                            urlParams.Add(items[0], items[1]);
                        }
                    }
                }
            }
            return ShowMessagePage(message, title, code, urlParams, true);
        }
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult _SearchFunc(string kw)
        {
            // Searches menus by keyword with an empty first argument and returns only the first
            // match, or an error when the list is empty.
            var ms = Kernel.ServiceFinder.GetService<FrameService>().GetMenuList(string.Empty, kw);
            if (ms.Count > 0)
            {
                return this.Json(AjaxResult.Success(ms.FirstOrDefault() ?? null));
            }
            return Json(AjaxResult.Error("找不到功能", 500));
        }
        #endregion
        #region 与外围应用交互
        /// <summary>
        /// 获取应用到底需要更新那些文件
        /// </summary>
        public async Task<AjaxResult> _CheckVersion(string cmd,string code)
        {
            // Talks to a process on this machine over the named pipe "hget": one line of JSON goes
            // out and one line of JSON is read back.
            using (var client = new NamedPipeClientStream(".", "hget", PipeDirection.InOut, PipeOptions.None))
            {
                try
                {
                    // Waits at most 3000 ms for the pipe server; a timeout throws and the catch
                    // below turns it into an error result.
                    client.Connect(3000);
                    var req = new HGetProtocal() { Cmd = cmd, Code = code };
                    // One line: the default options would indent the JSON over several lines.
                    var errData = JsonHelper.ToJson(req, new System.Text.Json.JsonSerializerOptions());
                    // leaveOpen keeps the pipe open after the writer is disposed, so the reply can
                    // still be read, and FlushAsync pushes the line out before reading starts.
                    using (StreamWriter writer = new StreamWriter(client, leaveOpen: true))
                    {
                        await writer.WriteLineAsync(errData);
                        await writer.FlushAsync();
                    }

                    // Disposing the reader closes the pipe. An empty or null line and a reply that
                    // cannot be parsed into AjaxResult each map to their own error.
                    using (StreamReader reader = new StreamReader(client))
                    {
                        var str = await reader.ReadLineAsync();
                        if (!string.IsNullOrEmpty(str))
                        {
                            return await Task.FromResult(JsonHelper.ToObject<AjaxResult>(str, null) ?? AjaxResult.Error("HGET返回的消息不支持格式化", 500));
                        }
                        return await Task.FromResult(AjaxResult.Error("HGET返回空消息", 500));
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as a connect timeout, a broken pipe or a read or write
                    // error, comes back as an error result instead of an exception.
                    return await Task.FromResult(AjaxResult.Error("请求HGET发错：" + ex.Message, 500));

                }

            }
        }
        #endregion
    }

}

/*
 * Serves one HTTP API that reports system details, sends requests to named kernels, logs users in
 * with a verification code and answers lookups for roles, organizations, users, menus, notices,
 * device point data and in-site message topics. Each action gets its service from
 * ServiceFinder.GetService and returns an AjaxResult, and most of them read the caller's session
 * through the inherited CurOnline. Login takes two calls in order. GetValidate sends a code and
 * stores its request id in the _vcrid_ cookie, then Login reads that id back, checks the code and
 * writes the jwt and uid cookies. Query, QueryDownload and QueryAnon capture the request in the
 * same way: the raw body text, or else the form fields folded into JSON. They put it in a
 * KernelContext and hand it to the Process method of the kernel that OSRuntime.Run returns.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Api.DTOScope;
using DrabeNex.DccService.Extends;
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
using DrabeNex.DccService.Framework.Device.Services;
using static DrabeNex.DccService.Framework.Modules.OSActivitor;
using static DrabeNex.DccService.Framework.OSRuntime;
using System.Text;
using System.Text.Json.Nodes;

namespace DrabeNex.DccService.Api
{


    /// <summary>
    /// 租户管理
    /// </summary>
    [Route("[controller]/[action]")]
    [ApiController]
    [ApiExplorerSettings(GroupName = "hmb-main")]
    public class OSController : BaseController
    {
        /// <summary>
        /// Used only to read the client's remote IP address, which Login (inside its Task.Run body)
        /// and GetAccessToken pass on to the authorization calls.
        /// </summary>
        private readonly IHttpContextAccessor _accessor;

        public OSController(IHttpContextAccessor accessor)
        {
            _accessor = accessor;
        }

        /// <summary>
        /// Compares two strings through their UTF-8 bytes. The time taken does not depend on where
        /// the bytes first differ, and a null actual value is simply unequal. The GetAccessToken
        /// signature check and the old-password check in ModifyPersonalPassword both use it.
        /// </summary>
        private static bool FixedTimeStringEquals(string expected, string? actual)
        {
            if (actual == null)
            {
                return false;
            }
            // FixedTimeEquals returns false at once when the byte lengths differ, so a
            // 32-character digest compared with a 31-character value fails without its contents
            // being compared.
            return System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(expected), Encoding.UTF8.GetBytes(actual));
        }


        #region 通用接口标准方法
        /// <summary>
        /// 获取应用信息
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public async Task<AjaxResult> Info()
        {
            // The host advertised to clients always uses the http scheme followed by the
            // configured domain.
            string host = "http://" + SysInfo.Domain;
            if (string.IsNullOrEmpty(SysInfo.Domain))
            {
                // With no domain configured, the host is built from the endpoint this request
                // arrived on. Item1 is used as the address and Item2 as the port, joined with a
                // colon.
                var point = HttpContext.GetServerEndpoint();
                host = $"http://{point.Item1}:{point.Item2}";
            }
            // ClientConsole is 1 only when WorkManagementEnabled is exactly 1, and any other
            // value, such as 2, gives 0. Version falls back to 0.0.0 when the executing assembly
            // carries none.
            var info = new OSInfo()
            {
                DeviceId = Activity.DeviceId,
                Host = host,
                Name = SysInfo.Name,
                HomePage = SysInfo.HomePage,
                Company = SysInfo.Company,
                Sologan = SysInfo.Sologan,
                Icp = SysInfo.Icp,
                Copyright = SysInfo.Copyright,
                Logo = SysInfo.Logo,
                ClientConsole = SysInfo.WorkManagementEnabled == 1 ? 1 : 0,
                Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version ?? new Version(0, 0, 0)
            };
            var appList = OSRuntime.AppList;
            foreach (var app in appList)
            {
                // Core apps are left out, so the returned AppList holds only apps whose IsCore is
                // not 1.
                if (app.IsCore == 1)
                {
                    continue;
                }
                // Each app's stored Group id is resolved to the group's display name through
                // AppGroupService. An id with no matching group gives an empty string rather than
                // the id.
                info.AppList.Add(new AppDto()
                {
                    AddTime = app.AddTime,
                    AppDesc = app.AppDesc,
                    AppHostType = app.AppHostType,
                    AppName = app.AppName,
                    AppID = app.AppID,
                    ConfigInfo = app.ConfigInfo,
                    Domain = app.Domain,
                    // An app saved without a group has none to name (looking up a blank id throws).
                    Group = string.IsNullOrEmpty(app.Group) ? "" : ServiceFinder.GetService<AppGroupService>().Single(app.Group)?.Name ?? "",
                    HomePage = app.HomePage,
                    BaseUrl = app.BaseUrl,
                    Icon = app.Icon,
                    Cover = app.Cover,
                    MasterUserId = app.MasterUserId
                });
            }
            // Everything above runs synchronously, so the result is wrapped with Task.FromResult
            // only to fit the async signature.
            return await Task.FromResult(AjaxResult.Success(info));
        }

        /// <summary>
        /// 内核API请求
        /// </summary>
        /// <param name="knl">内核</param>
        /// <param name="ma">ma格式[Controller/Action],例:GetFA/Test</param>
        /// <param name="scope">接收的参数类型， form,query,body支持三种类型 默认form表单</param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public async Task<AjaxResult> Query(string knl, string ma, string scope = "")
        {
            // ma must be non-empty and split on '/' into at least two parts. For example,
            // "GetFA/Test" gives 2 parts and passes, "GetFA" gives 1 and is rejected, and "a/b/c"
            // also passes because only the count is checked.
            if (string.IsNullOrEmpty(ma))
            {
                return await Task.FromResult(AjaxResult.Error("找不到ma参数", 500));
            }
            if (ma.Split('/').Length < 2)
            {
                return await Task.FromResult(AjaxResult.Error("ma参数格式不正确", 500));
            }
            // Looks up the kernel by the knl name. A null result means no kernel can handle the
            // request, and the caller gets an error before any body is read.
            var kernel = OSRuntime.Run(knl);
            if (kernel == null)
            {
                return await Task.FromResult(AjaxResult.Error("找不到处理的内核", 500));
            }

            // The context carries the current session, the kernel name, the caller's scope string
            // and the Controller/Action path. The kernel needs all of these to route and bind the
            // call.
            KernelContext context = new KernelContext()
            {
                Session = CurOnline,
                Kernel = knl,
                Scope = scope,
                MA = ma
            };
            // The whole body is read as UTF-8 text. Any non-empty text is passed on as it is,
            // form-encoded text included. The form fields are converted to JSON only when the read
            // text is empty.
            if (Request.Body.CanRead)
            {
                using StreamReader reader = new StreamReader(Request.Body, Encoding.UTF8);
                string body = await reader.ReadToEndAsync();
                if (!string.IsNullOrEmpty(body))
                {
                    context.Body = body;
                }
                else if (Request.HasFormContentType && Request.Form != null && Request.Form.Count > 0)
                {
                    // Each form key becomes one JSON string property, and StringValues.ToString
                    // joins repeated values with commas. For example, a=1&a=2&b=x becomes
                    // {"a":"1,2","b":"x"}.
                    var form = new JsonObject();
                    foreach (var item in Request.Form)
                    {
                        form[item.Key] = item.Value.ToString();
                    }
                    context.Body = JsonHelper.ToJson(form);
                }
            }
            // The kernel's AjaxResult is returned unchanged, so its code, message and data are
            // decided entirely by the kernel.
            return kernel.Process(context);
        }

        /// <summary>
        /// API文件下载请求（仅支持 Query/QueryAnon 下载 ，不支持 Query/QueryAnon 之外的接口）
        ///   插件文件储存逻辑 =》 Data/Download/ + 租户ID+ /{FA|PA|PM}/ + 模块ID + / + 随机文件ID.后缀
        /// </summary>
        /// <param name="knl">内核，例 GetFA</param>
        /// <param name="ma">ma格式[Controller/Action],例:GetFA/Test</param>
        /// <param name="scope">接收的参数类型， form,query,body支持三种类型 默认form表单 </param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public async Task<IActionResult> QueryDownload(string knl, string ma, string scope = "")
        {
            // Runs the same ma and kernel checks as Query. Errors are wrapped in Json here because
            // this action returns IActionResult so that it can also stream a file.
            if (string.IsNullOrEmpty(ma))
            {
                return Json(AjaxResult.Error("找不到ma参数", 500));
            }
            if (ma.Split('/').Length < 2)
            {
                return Json(AjaxResult.Error("ma参数格式不正确", 500));
            }

            var kernel = OSRuntime.Run(knl);

            if (kernel == null)
            {
                return Json(AjaxResult.Error("找不到处理的内核", 500));
            }

            KernelContext context = new KernelContext()
            {
                Session = CurOnline,
                Kernel = knl,
                Scope = scope,
                MA = ma
            };
            // Captures the body in the same way as Query: raw text first, and form fields
            // converted to JSON only when that text is empty.
            if (Request.Body.CanRead)
            {
                using StreamReader reader = new StreamReader(Request.Body, Encoding.UTF8);
                string body = await reader.ReadToEndAsync();
                if (!string.IsNullOrEmpty(body))
                {
                    context.Body = body;
                }
                else if (Request.HasFormContentType && Request.Form != null && Request.Form.Count > 0)
                {
                    var form = new JsonObject();
                    foreach (var item in Request.Form)
                    {
                        form[item.Key] = item.Value.ToString();
                    }
                    context.Body = JsonHelper.ToJson(form);
                }
            }

            // 执行处理方法
            var value = kernel.Process(context);
            // A file is streamed only when the kernel reports success and its Data is a
            // DownloadInfoModel. Any other successful result falls through to the error response
            // below.
            if (!value.IsError && value.Data is DownloadInfoModel model)
            {
                try
                {
                    // 构建文件
                    var contentType = "application/octet-stream";
                    // Only the last path segment of FilePath is sent to the client as the download
                    // name.
                    var fileName = Path.GetFileName(model.FilePath);
                    // FileStreamResult disposes the stream after the response is written. If
                    // opening fails, for example because the file is missing, the catch below
                    // turns the exception into a JSON error.
                    var stream = new FileStream(model.FilePath, FileMode.Open, FileAccess.Read);
                    // The file name is percent-encoded for the header, so "a b.txt" is sent as
                    // "a%20b.txt".
                    Response.Headers.Append("Content-Disposition", $"attachment; filename=\"{Uri.EscapeDataString(fileName)}\"");
                    Response.Headers.Append("Content-Type", contentType);
                    Response.Headers.Append("X-Content-Type-Options", "nosniff");
                    // With range processing on, a client can request byte ranges of the file, for
                    // example to resume an interrupted download.
                    var result = new FileStreamResult(stream, contentType)
                    {
                        FileDownloadName = fileName,
                        EnableRangeProcessing = true
                    };
                    return result;
                }
                catch (Exception ex)
                {
                    return Json(AjaxResult.Error("文件下载异常：" + ex.Message, 500));
                }
            }
            // Reached when the kernel failed or returned no download model. A successful result
            // without file data is also reported as a 500 error carrying the kernel's message.
            return Json(AjaxResult.Error(value.Message, 500));


        }


        /// <summary>
        /// 系统匿名API请求
        /// </summary>
        /// <param name="knl"></param>
        /// <param name="ma">ma格式[Controller/Action],例:GetFA/Test</param>
        /// <param name="scope">接收的参数类型， form,query,body支持三种类型 默认form表单 </param>
        /// <returns></returns> 
        [HttpPost]
        public async Task<AjaxResult> QueryAnon(string knl, string ma, string scope = "")
        {
            // The steps match Query, but this action carries no Authorize policy, so callers
            // without a login reach the kernel with whatever CurOnline holds.
            if (string.IsNullOrEmpty(ma))
            {
                return await Task.FromResult(AjaxResult.Error("找不到ma参数", 500));
            }
            if (ma.Split('/').Length < 2)
            {
                return await Task.FromResult(AjaxResult.Error("ma参数格式不正确", 500));
            }
            var kernel = OSRuntime.Run(knl);
            if (kernel == null)
            {
                return await Task.FromResult(AjaxResult.Error("找不到处理的内核", 500));
            }

            KernelContext context = new KernelContext()
            {
                Session = CurOnline,
                Kernel = knl,
                Scope = scope,
                MA = ma
            };
            if (Request.Body.CanRead)
            {
                using StreamReader reader = new StreamReader(Request.Body, Encoding.UTF8);
                string body = await reader.ReadToEndAsync();
                if (!string.IsNullOrEmpty(body))
                {
                    context.Body = body;
                }
                else if (Request.HasFormContentType && Request.Form != null && Request.Form.Count > 0)
                {
                    var form = new JsonObject();
                    foreach (var item in Request.Form)
                    {
                        form[item.Key] = item.Value.ToString();
                    }
                    context.Body = JsonHelper.ToJson(form);
                }
            }
            return kernel.Process(context);
        }
        #endregion
        #region 账户登录
        /// <summary>
        /// 【系统级】获取验证码
        /// </summary>
        /// <param name="user">账户或者支持其它验证方式时可允许的手机号和邮箱</param>
        /// <returns></returns>
        [AllowAnonymous]
        [HttpGet]
        public AjaxResult GetValidate(string user)
        {
            // The user value is looked up as a login name through GetUserByLoginName.
            if (string.IsNullOrEmpty(user))
            {
                return AjaxResult.Error("请输入账户\\工号\\手机号", 500);
            }

            var authentication = ServiceFinder.GetService<UserService>();
            // The branch taken here decides which validator issues the code. Login repeats the
            // same order of tests, so the code is checked by the validator that sent it.
            var m = authentication.GetUserByLoginName(user);
            if (m != null)
            {
                //情况一：混合验证
                if (m.LoginType == 1)
                {
                    // A user whose LoginType is 1 always gets an image code, even when a phone or
                    // email is set. The response carries the Base64 image and the request id, and
                    // Code 1 tells the client to show the image.
                    var value = Authorization.GetLoginValidator(LoginValidatorType.Image).SendCode(m.LoginName, 6);
                    if (!value.IsError)
                    {
                        var context = AjaxResult.Success(value.Data.Base64Content, value.Data.RequestID);
                        context.Code = 1;
                        // The request id is kept in the _vcrid_ cookie for 15 minutes, and Login
                        // reads it back from there, or from a header of the same name.
                        WriteCookie("_vcrid_", value.Data.RequestID, DateTime.Now.AddMinutes(15));
                        return context;
                    }
                    return AjaxResult.Error(value.Message, 500);
                }
                //情况二：优先使用电话验证码 
                if (!string.IsNullOrEmpty(m.HandleTel) && !string.IsNullOrEmpty(SysInfo.SMS.KeyId))
                {
                    var value = Authorization.GetLoginValidator(LoginValidatorType.SMS).SendCode(m.HandleTel, 6);
                    if (!value.IsError)
                    {
                        var context = AjaxResult.Success("验证码已发送到您的手机号中");
                        context.Code = 2;
                        WriteCookie("_vcrid_", value.Data.RequestID, DateTime.Now.AddMinutes(15));
                        return context;
                    }
                    return AjaxResult.Error(value.Message, 500);
                }
                //情况三：优先使用邮箱验证
                if (!string.IsNullOrEmpty(m.Email) && !string.IsNullOrEmpty(SysInfo.Email.Server))
                {
                    var value = Authorization.GetLoginValidator(LoginValidatorType.Email).SendCode(m.LoginName, 6); ;
                    if (!value.IsError)
                    {
                        var context = AjaxResult.Success("验证码已发送到您的邮箱中");
                        WriteCookie("_vcrid_", value.Data.RequestID, DateTime.Now.AddMinutes(15));
                        context.Code = 3;
                        return context;
                    }
                    return AjaxResult.Error(value.Message, 500);
                }
                //情况四：优先使用图片验证
                {
                    // When no other channel applies, the image code is issued just as for
                    // LoginType 1, with Code 1.
                    var value = Authorization.GetLoginValidator(LoginValidatorType.Image).SendCode(m.LoginName, 6);
                    if (!value.IsError)
                    {
                        var context = AjaxResult.Success(value.Data.Base64Content, value.Data.RequestID);
                        context.Code = 1;
                        WriteCookie("_vcrid_", value.Data.RequestID, DateTime.Now.AddMinutes(15));
                        return context;
                    }
                    return AjaxResult.Error(value.Message, 500);
                }
            }
            // An unknown login name gets one message that covers both a missing account and a
            // disabled one.
            return AjaxResult.Error("账户不存在，或者已被禁用", 500);
        }

        /// <summary>
        /// 提交访问接口凭证
        /// </summary>
        /// <param name="user"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        [AllowAnonymous]
        [HttpPost]
        public async Task<AjaxResult> Login(string user, string pwd, int code)
        {
            // The request id comes from the _vcrid_ cookie written by GetValidate. Clients that do
            // not keep cookies can send it in a _vcrid_ header instead.
            string requestid = ReadCookie("_vcrid_");
            if (string.IsNullOrEmpty(requestid))
            {
                requestid = Request.Headers["_vcrid_"];
            }
            // The code must be positive, so 0 (the value an int takes when the parameter is
            // absent) and negative numbers are rejected with code 101 before any lookup.
            if (code <= 0 || string.IsNullOrEmpty(requestid))
            {
                return AjaxResult.Error("缺少登录验证码", 101);
            }
            //密码格式校验
            if (!string.IsNullOrEmpty(SysInfo.AdminUsernameRule))
            {
                var reg = new System.Text.RegularExpressions.Regex(SysInfo.AdminUsernameRule);
                if (!reg.IsMatch(pwd))
                {
                    return AjaxResult.Error("密码格式不正确", 102);
                }
            }

            // The account lookup, code check and login run inside Task.Run, and the AjaxResult
            // returned from the lambda becomes the action's result.
            var result = await Task.Run(() =>
            {
                //项目自有的密码验证逻辑
                if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(pwd))
                {
                    var authentication = ServiceFinder.GetService<UserService>();
                    var m = authentication.GetUserByLoginName(user);
                    if (m != null)
                    {
                        //情况一：混合验证
                        if (m.LoginType == 1)
                        {
                            var value = Authorization.GetLoginValidator(LoginValidatorType.Image).CheckCode(requestid, m.LoginName, code);
                            if (value.IsError)
                            {
                                return value;
                            }

                        }
                        //情况二：优先使用电话验证码 
                        else if (!string.IsNullOrEmpty(m.HandleTel) && !string.IsNullOrEmpty(SysInfo.SMS.KeyId))
                        {

                            // The SMS code is checked against HandleTel, the same key GetValidate
                            // passed to SendCode. Email and image codes are checked against the
                            // login name.
                            var value = Authorization.GetLoginValidator(LoginValidatorType.SMS).CheckCode(requestid, m.HandleTel, code);
                            if (value.IsError)
                            {
                                return value;
                            }

                        }
                        //情况三：优先使用邮箱验证
                        else if (!string.IsNullOrEmpty(m.Email) && !string.IsNullOrEmpty(SysInfo.Email.Server))
                        {
                            var value = Authorization.GetLoginValidator(LoginValidatorType.Email).CheckCode(requestid, m.LoginName, code);
                            if (value.IsError)
                            {
                                return value;
                            }
                        }
                        else
                        {
                            var value = Authorization.GetLoginValidator(LoginValidatorType.Image).CheckCode(requestid, m.LoginName, code);
                            if (value.IsError)
                            {
                                return value;
                            }

                        }
                    }

                    // An unknown user gets the same 102 message as a wrong password, and no
                    // validator is called for them.
                    if (m == null)
                    {
                        return AjaxResult.Error("账户密码不匹配", 102);
                    }
                    string ip = _accessor.HttpContext?.Connection.RemoteIpAddress?.ToString() ?? "";
                    HttpRequestAnalysiser analysiser = new HttpRequestAnalysiser();
                    // The password itself is verified only here, after the verification code has
                    // passed. The client IP and a request analyser are passed along.
                    var loginResult = Authorization.Login(user, pwd, ip, analysiser, 24 * 60);
                    if (loginResult.LoginStatus != LoginStatus.Success)
                    {
                        return AjaxResult.Error(loginResult.Message, 500);

                    }
                    // Both cookies are given an expiry in the year 9999, so they remain until
                    // Logout overwrites them.
                    WriteCookie("jwt", loginResult.Token, new DateTime(9999, 1, 1));
                    WriteCookie("uid", loginResult.Session.UserId, new DateTime(9999, 1, 1));
                    return AjaxResult.Success(loginResult, "登录成功");
                }
                // Reached when user or pwd is empty. Such requests still had to pass the code and
                // pattern checks above.
                return AjaxResult.Error("缺少用户名、密码 或者设备号", 500);
            });
            return result;
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        [AllowAnonymous]
        [HttpGet]
        public async Task<AjaxResult> Logout()
        {
            // The cookies are cleared only for an authenticated caller, by rewriting them empty
            // with an expiry seven days in the past. Anonymous callers still get a success reply.
            if (IsAuthenticated)
            {
                WriteCookie("jwt", "", DateTime.Now.AddDays(-7));
                WriteCookie("uid", "", DateTime.Now.AddDays(-7));
            }
            return await Task.FromResult(AjaxResult.Success("quit ok"));
        }
        #endregion
        #region 匿名token
        /// <summary>
        /// 获取用户的令牌，这个接口用于服务端调用
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [AllowAnonymous]
        [HttpPost]
        public async Task<AjaxResult> GetAccessToken(AccessTokenRequireDto dto)
        {
            // The app must exist, have Status 1 and have a security key before the signature is
            // checked. Each failure returns its own message.
            if (string.IsNullOrEmpty(dto.AppId))
            {
                return AjaxResult.Error("缺少应用Id", 500);
            }
            var app = ServiceFinder.GetService<AppService>().SingleAppByAppId(dto.AppId);
            if (app == null || app.Status != 1)
            {
                return AjaxResult.Error("应用不存在或者未上线", 500);
            }
            if (string.IsNullOrEmpty(app.AppSecurityKey))
            {
                return AjaxResult.Error("应用私钥未设置", 500);
            }
            // An empty token for the user stops the request with the same message used for a bad
            // signature.
            string accessToken = Authorization.GetAuthoToken(dto.UserId);
            if (string.IsNullOrEmpty(accessToken))
            {
                return AjaxResult.Error("签名不正确", 500);
            }
            // The signed string joins AppId, the app's key, UserId, the user's token and the
            // caller's Timestamp with '|'. For example, "a1", "k", "u", "t" and 100 give
            // "a1|k|u|t|100". Its ToMD5 digest must equal dto.Signature.
            var str = $"{dto.AppId}|{app.AppSecurityKey}|{dto.UserId}|{accessToken}|{dto.Timestamp}";
            string signature = str.ToMD5();
            if (!FixedTimeStringEquals(signature, dto.Signature))
            {
                return await Task.FromResult(AjaxResult.Error("签名不正确", 500));
            }

            string ip = _accessor.HttpContext?.Connection.RemoteIpAddress?.ToString() ?? "";
            HttpRequestAnalysiser analysiser = new HttpRequestAnalysiser();
            // Logs the user in by id alone, with no password, once the signature matches. A null
            // result is reported with the same signature message.
            var result = Authorization.LoginByUserId(dto.UserId, ip, analysiser, 24 * 60);
            if (result != null)
            {
                return AjaxResult.Success(result);
            }
            return await Task.FromResult(AjaxResult.Error("签名不正确", 500));
        }

        #endregion
        #region 管理端
        /// <summary>
        /// 获取当前会话
        /// </summary>
        /// <returns></returns>
        [HttpPost, Authorize(Policy = "RequireUserRole")]
        public async Task<AjaxResult> GetCurrentSession()
        {
            // A null session is returned as a successful result with null data rather than as an
            // error.
            Session? session = CurOnline;
            if (session == null)
            {
                session = null;
            };
            return await Task.FromResult(AjaxResult<Session?>.Success(session, "ok"));
        }
        /// <summary>
        /// 获取应用对象
        /// </summary>
        /// <returns></returns>
        [HttpPost, Authorize(Policy = "RequireUserRole")]
        public AjaxResult<App> GetAppByAppId(string appId)
        {
            var app = ServiceFinder.GetService<AppService>().SingleAppByAppId(appId);
            if (app != null)
            {
                // The security key is blanked on the returned object, so this endpoint never sends
                // it to the client.
                app.AppSecurityKey = String.Empty;
                return AjaxResult<App>.Success(app);
            }
            return AjaxResult<App>.Error("应用不存在");
        }
        /// <summary>
        /// 获取当前会话的应用ID，及可用菜单
        /// </summary>
        /// <returns></returns>
        [HttpPost, Authorize(Policy = "RequireUserRole")]
        public AjaxResult<List<App_Menu>> GetAppMenusByAppId(string appId, string userId)
        {
            // The menus are built for the userId given in the request, not for the current
            // session's user.
            var list = ServiceFinder.GetService<AppService>().GetUserAppMenu(appId, userId);
            if (list != null)
            {
                return AjaxResult<List<App_Menu>>.Success(list);
            }
            return AjaxResult<List<App_Menu>>.Error("找不到AppId对应的菜单");
        }



        /// <summary>
        /// 获取所有角色列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, Authorize(Policy = "RequireUserRole")]
        public AjaxResult<List<RoleDto>> GetRoles()
        {
            var result = new List<RoleDto>();
            // Only roles with Status 1 are listed. GetRoleById below returns whatever SingleRole
            // finds, with no status filter.
            var list = ServiceFinder.GetService<UserService>().GetAllRoleList().Where(w => w.Status == 1).ToList();
            foreach (var item in list)
            {
                result.Add(new RoleDto()
                {
                    DataAreaCodes = item.DataAreaCodes,
                    Desc = item.Desc,
                    ID = item.ID,
                    Name = item.Name,
                    PermissionSources = item.PermissionSources,
                    ResourceIdList = item.ResourceIdList
                });
            }
            return AjaxResult<List<RoleDto>>.Success(result);
        }
        /// <summary>
        /// 获取角色
        /// </summary>
        /// <returns></returns>
        [HttpGet, Authorize(Policy = "RequireUserRole")]
        public AjaxResult<RoleDto> GetRoleById(string id)
        {
            var item = ServiceFinder.GetService<UserService>().SingleRole(id);
            if (item != null)
            {
                return AjaxResult<RoleDto>.Success(new RoleDto()
                {
                    DataAreaCodes = item.DataAreaCodes,
                    Desc = item.Desc,
                    ID = item.ID,
                    Name = item.Name,
                    PermissionSources = item.PermissionSources,
                    ResourceIdList = item.ResourceIdList
                });
            }
            return AjaxResult<RoleDto>.Error("找不到Id对应的角色", 404);
        }

        /// <summary>
        /// 获取组织机构
        /// </summary>
        /// <returns></returns>
        [HttpGet, Authorize(Policy = "RequireUserRole")]
        public AjaxResult<List<OrganizationDto>> GetOrganizations()
        {
            var result = new List<OrganizationDto>();
            // Only organizations with Status 1 are listed. Each one is copied into a DTO that
            // keeps its parent id, order and data-area settings.
            var list = ServiceFinder.GetService<UserService>().GetOrganList().Where(w => w.Status == 1).ToList();
            foreach (var item in list)
            {
                result.Add(new OrganizationDto()
                {
                    DataAreaCodeList = item.DataAreaCodeList,
                    Desc = item.Desc,
                    ID = item.ID,
                    Name = item.Name,
                    DataAreaEnable = item.DataAreaEnable,
                    IsLeaf = item.IsLeaf,
                    OrganNO = item.OrganNO,
                    OrganOrder = item.OrganOrder,
                    ParentId = item.ParentId
                });
            }
            return AjaxResult<List<OrganizationDto>>.Success(result);
        }
        /// <summary>
        /// 组织
        /// </summary>
        /// <returns></returns>
        [HttpGet, Authorize(Policy = "RequireUserRole")]
        public AjaxResult<OrganizationDto> GetOrganizationById(string id)
        {

            var item = ServiceFinder.GetService<UserService>().SingleOrgan(id);
            if (item != null)
            {
                return AjaxResult<OrganizationDto>.Success(new OrganizationDto()
                {
                    DataAreaCodeList = item.DataAreaCodeList,
                    Desc = item.Desc,
                    ID = item.ID,
                    Name = item.Name,
                    DataAreaEnable = item.DataAreaEnable,
                    IsLeaf = item.IsLeaf,
                    OrganNO = item.OrganNO,
                    OrganOrder = item.OrganOrder,
                    ParentId = item.ParentId
                });
            }
            return AjaxResult<OrganizationDto>.Error("找不到Id对应的组织", 404);
        }
        /// <summary>
        /// 用户分页
        /// </summary>
        /// <returns></returns>
        [HttpGet, Authorize(Policy = "RequireUserRole")]
        public AjaxResult<PageUserDto> PageUsers(string kw, string roleId, string organId, int? status, int pageIndex = 1, int pageSize = 20)
        {
            // The PageUserDto is built from the page index and size, and its Pager object is
            // handed to the service. The same Pager is then returned inside the output.
            var output = new PageUserDto(pageIndex, pageSize);
            var result = ServiceFinder.GetService<UserService>().PageUserListOfRoleOrOrgan(output.Pager, status, kw, roleId, organId);
            foreach (var item in result)
            {
                output.Results.Add(new UserDto()
                {
                    ActualAreaPaths = item.ActualAreaPaths,
                    Avatar = item.Avatar,
                    ID = item.ID,
                    DisplayName = item.DisplayName,
                    Email = item.Email,
                    HandleTel = item.HandleTel,
                    JobNumber = item.JobNumber,
                    LastLoginTime = item.LastLoginTime,
                    LogicalDataAreaIds = item.LogicalDataAreaIds,
                    LoginName = item.LoginName,
                    Sex = item.Sex,
                    UserOrder = item.UserOrder
                });
            }
            return AjaxResult<PageUserDto>.Success(output);
        }
        [HttpPost, Authorize(Policy = "RequireUserRole")]
        public JsonResult GetPersonalInfo()
        {
            // The user is loaded by the current session's id, and only profile fields are copied
            // out, so the stored password never goes into the response.
            var user = ServiceFinder.GetService<UserService>().GetUserById(CurOnline.UserId);
            UserDto ret = new UserDto()
            {
                Avatar = user.Avatar,
                ID = user.ID,
                DisplayName = user.DisplayName,
                Email = user.Email,
                HandleTel = user.HandleTel,
                JobNumber = user.JobNumber,
                Sex = user.Sex,
                LoginName = user.LoginName,
                LastLoginTime = user.LastLoginTime
            };
            return Json(AjaxResult<UserDto>.Success(ret, "修改成功"));
        }
        //修改个人密码
        [HttpPost, Authorize(Policy = "RequireUserRole")]
        public JsonResult ModifyPersonalPassword(string Password, string NewPassword)
        {
            // A missing session or a blank user id stops the change before anything is loaded.
            var userId = CurOnline?.UserId;
            if (string.IsNullOrWhiteSpace(userId))
            {
                return Json(AjaxResult.Error("请用户先登录", 500));
            }
            if (string.IsNullOrEmpty(NewPassword))
            {
                return Json(AjaxResult.Error("请输入新密码", 500));
            }

            var model = ServiceFinder.GetService<UserService>().GetUserById(userId);
            // The old password is treated as empty when null, then trimmed and hashed with ToMD5
            // before the fixed-time comparison with the stored Password.
            if (!FixedTimeStringEquals((Password ?? string.Empty).Trim().ToMD5(), model.Password))
            {
                return Json(AjaxResult.Error("原始密码输入错误", 500));
            }

            // The untrimmed inputs are compared here, so "abc " followed by "abc" counts as a
            // change and goes on to be saved.
            if (Password == NewPassword)
            {
                return Json(AjaxResult.Error("原始密码和新密码一致，无需修改", 500));
            }
            // The new password is trimmed and assigned as it is. This is the only UpdateUser call
            // in this controller that passes true as the second argument.
            model.Password = NewPassword.Trim();
            RenderInputBaseModel(model, false);
            var value = ServiceFinder.GetService<UserService>().UpdateUser(model, true);
            // Any result other than "Success" is converted into an AjaxResult, so the service's
            // own message reaches the client.
            if (!value.CheckSuccess("Success"))
            {
                return Json(AjaxResult.ByDto(value));
            }
            return Json(AjaxResult.Success("密码修改成功"));
        }

        //修改个人资料
        [HttpPost, Authorize(Policy = "RequireUserRole")]
        public JsonResult ModifyPersonalInfo(string displayName, string handleTel = "", string email = "")
        {

            // All three fields are overwritten. handleTel and email default to empty, so a request
            // that omits them clears the stored phone and email.
            var model = ServiceFinder.GetService<UserService>().GetUserById(CurOnline.UserId);
            model.DisplayName = displayName;
            model.HandleTel = handleTel;
            model.Email = email;
            RenderInputBaseModel(model, true);
            var value = ServiceFinder.GetService<UserService>().UpdateUser(model);
            if (!value.CheckSuccess("Success"))
            {
                return Json(AjaxResult.ByDto(value));
            }
            return Json(AjaxResult.Success("修改成功"));
        }

        /// <summary>
        /// 检查是否微信扫码
        /// </summary>
        /// <param name="bindKey"></param>
        /// <returns></returns>
        [AllowAnonymous]
        public JsonResult CheckWechatScan(string bindKey)
        {
            // The cache entry under "wechatBind_" plus bindKey is read as dynamic. Its scaned
            // member must convert to bool, and openId and nickName are returned once the scan is
            // flagged.
            var obj = Cached.StringGet<dynamic>("wechatBind_" + bindKey);
            if (obj != null && (bool)obj.scaned)
            {
                string openId = obj.openId;
                string nickName = obj.nickName;
                return Json(AjaxResult.Success(new { openId, nickName }, "用户已扫码"));
            }
            return Json(AjaxResult.Error("用户未扫码", 500));
        }
        /// <summary>
        /// 绑定报警微信
        /// </summary>
        /// <param name="openId"></param>
        /// <param name="nickName"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public ActionResult BindWechat(string openId, string nickName, string thirdType = "wx")
        {
            string userId = CurUser.ID;
            // An existing binding of this type, user and openId is reported as a success without
            // any write.
            var model = ServiceFinder.GetService<UserService>().SingleThirdParty(thirdType, userId, openId);
            if (model != null)
            {
                return Json(AjaxResult.Success(openId, "当前账号与该微信号已绑定，无需重复绑定"));
            }

            // A second lookup with an empty openId decides between insert and update. A found
            // record is rebound to the new openId and nickname, and when none is found a new
            // active record is created.
            model = ServiceFinder.GetService<UserService>().SingleThirdParty(thirdType, userId, "");
            if (model == null)
            {
                model = new Sys_User_ThirdParty
                {
                    OpenID = openId,
                    Status = 1,
                    ThirdPartyAppId = SysInfo.SysAuth.Code,
                    ThirdpartyType = thirdType,
                    UserId = userId,
                    NickName = nickName
                };
                RenderInputBaseModel(model, true);
                ServiceFinder.GetService<UserService>().AddThirdPartyInfo(model);
            }
            else
            {
                model.OpenID = openId;
                model.Status = 1;
                model.NickName = nickName;
                model.ThirdPartyAppId = SysInfo.SysAuth.Code;

                RenderInputBaseModel(model, false);
                ServiceFinder.GetService<UserService>().UpdateThirdPartyInfo(model);
            }
            return Json(AjaxResult.Success(openId, "绑定成功"));
        }
        /// <summary>
        /// 获取导航菜单
        /// </summary>
        /// <returns></returns>
        [HttpGet, Authorize(Policy = "RequireUserRole")]
        public AjaxResult<List<ResDto>> GetResources()
        {
            var result = new List<ResDto>();
            // Only visible menu entries that are not dividers are returned. The two empty-string
            // arguments are passed to GetMenuList unchanged.
            var list = ServiceFinder.GetService<FrameService>().GetMenuList(string.Empty, string.Empty).Where(w => w.IsVisible == 1 && w.IsDivider != 1).ToList();
            foreach (var item in list)
            {
                result.Add(new ResDto()
                {
                    FilterUrl = item.FilterUrl,
                    Group = item.Group,
                    ID = item.ID,
                    GroupIcon = item.GroupIcon,
                    IconType = item.IconType,
                    MenuIcon = item.MenuIcon,
                    MenuName = item.MenuName,
                    MenuOrder = item.MenuOrder,
                    MenuParentId = item.MenuParentId,
                    MenuTitle = item.MenuTitle,
                    MenuType = item.MenuType,
                    MenuUrl = item.MenuUrl,
                    Target = item.Target
                });
            }
            return AjaxResult<List<ResDto>>.Success(result);
        }

        #region 滴滴狗


        /// <summary>
        /// 获取某个设备的点表对外数据，格式：[设备编号，数据，时间]
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [HttpGet]
        public AjaxResult<object> DDHOut(string code, long? timestamp = null)
        {
            if (string.IsNullOrEmpty(code))
            {
                return AjaxResult<object>.Error("参数错误：点表编号不能为空", 500);
            }
            // The timestamp is read as Unix seconds and converted to local time. Without one the
            // current local time is used.
            var dateTime = timestamp == null ? DateTime.Now : DateTimeOffset.FromUnixTimeSeconds((long)timestamp).LocalDateTime;
            // Rebuilding the DateTime from its parts drops the milliseconds, so 12:00:05.700
            // becomes 12:00:05.
            DateTime endTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
            // The query window is one second long, ending at the truncated time. For 12:00:05.700
            // the start is 12:00:04 and the end is 12:00:05.
            DateTime startTime = endTime.AddSeconds(-1);
            // Each record is reduced to its device code, Data1 (exposed as TagEPC) and AddTime.
            var result = ServiceFinder.GetService<DataRecordService>().GetPointList(code, startTime, endTime)
                .Select(t => new { t.DeviceCode, TagEPC = t.Data1, t.AddTime }).ToList();
            return AjaxResult<object>.Success(result);
        }

        [HttpGet]
        public AjaxResult<object> DDROut(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return AjaxResult<object>.Error("参数错误：点表编号不能为空", 500);
            }
            // The cutoff is three seconds before now. The full point list is fetched first and
            // then filtered in memory by AddTime.
            DateTime compareTime = DateTime.Now.AddSeconds(-3);
            var result = ServiceFinder.GetService<DataRecordService>().GetPointList(code).Where(t => t.AddTime >= compareTime)
                .Select(t => new { t.DeviceCode, TagEPC = t.Data1, t.AddTime }).ToList();
            return AjaxResult<object>.Success(result);
        }
        /// <summary>
        /// 获取某个设备的点表对外数据，格式：[设备编号，数据，时间]
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [HttpGet]
        public AjaxResult<object> DDOut(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return AjaxResult<object>.Error("参数错误：点表编号不能为空", 500);
            }
            // Returns every record the service gives for the code, with no time filter, in the
            // same three-field shape as the other outputs.
            var result = ServiceFinder.GetService<DataRecordService>().GetPointList(code)
                .Select(t => new { t.DeviceCode, TagEPC = t.Data1, t.AddTime }).ToList();
            return AjaxResult<object>.Success(result);
        }

        #endregion

        /// <summary>
        /// 获取公告通告列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, Authorize(Policy = "RequireUserRole")]
        public AjaxResult<List<NoticeListItemDto>> GetNotices()
        {
            var result = new List<NoticeListItemDto>();
            // Requests page 1 with a page size of 10. The other filter arguments are fixed,
            // including the 1 in the fourth position.
            var list = ServiceFinder.GetService<SupportService>().PageNoticeList(new PageInfo() { PageIndex = 1, PageSize = 10 }, null, null, 1, null, "");
            foreach (var item in list)
            {
                result.Add(new NoticeListItemDto()
                {
                    Cover = item.Cover,
                    DocNumber = item.DocNumber,
                    ID = item.ID,
                    DocType = item.DocType,
                    SecurityLevel = item.SecurityLevel,
                    Tags = item.Tags,
                    Title = item.Title,
                    Urgent = item.Urgent,
                    AddTime = item.AddTime
                });
            }
            return AjaxResult<List<NoticeListItemDto>>.Success(result);
        }

        /// <summary>
        /// 获取公告通告详情
        /// </summary>
        /// <returns></returns>
        [HttpGet, Authorize(Policy = "RequireUserRole")]
        public AjaxResult<NoticeDetailDto> GetNoticeById(string id)
        {
            // The notice is found by id and copied with its Description, which the list endpoint
            // leaves out.
            var item = ServiceFinder.GetService<SupportService>().SingleNotice(id);
            if (item != null)
            {
                return AjaxResult<NoticeDetailDto>.Success(new NoticeDetailDto()
                {
                    Cover = item.Cover,
                    DocNumber = item.DocNumber,
                    ID = item.ID,
                    DocType = item.DocType,
                    SecurityLevel = item.SecurityLevel,
                    Tags = item.Tags,
                    Title = item.Title,
                    Urgent = item.Urgent,
                    Description = item.Description,
                    AddTime = item.AddTime
                });
            }
            return AjaxResult<NoticeDetailDto>.Error("找不到Id对应的角色", 404);
        }
        /// <summary>
        /// AI 对话请求 ChatAI
        /// </summary>
        /// <returns></returns>
        [HttpPost, Authorize(Policy = "RequireUserRole")]
        public AjaxResult _AI(string words)
        {
            // Empty input is rejected. Any other input gets a fixed error message in reply.
            if (string.IsNullOrEmpty(words))
            {
                return AjaxResult.Error("缺少对话内容", 500);
            }
            try
            {
                return AjaxResult.Error("小茹提醒:该功能需要简技企业版", 500);
            }
            catch (Exception ex)
            {
                return AjaxResult.Error("小茹提醒:" + ex.Message, 500);
            }

        }
        /// <summary>
        /// AI 详细动态插件接口功能调用,获取各个接口功能详细说明 如参数，范例等
        /// </summary>
        /// <returns></returns>
        [HttpPost, Authorize(Policy = "RequireUserRole")]
        public async Task<string> _KernelApiDoc(string kernel)
        {
            // The kernel's configuration is found by an exact, case-sensitive name match, and the
            // first match wins.
            var kc = KernelConfigCollection.FirstOrDefault(w => w.Name == kernel);
            if (kc == null)
            {
                return "未找到内核配置";
            }
            // A kernel without a provider (hmb-main) runs the plain CSharpKernel of this assembly.
            var providerArr = string.IsNullOrEmpty(kc.Provider) ? ["", typeof(Framework.Kernel.CSharpKernel).Assembly.GetName().Name] : kc.Provider.Split(',');
            // The path is BaseDirectory/kernels/<name with "Admin" removed,
            // lowercased>/<provider's second comma part>.xml. For example, Name "PAAdmin" with
            // Provider "Ns.Type,Asm" gives kernels/pa/Asm.xml.
            var xmlPath = Path.Combine(AppContext.BaseDirectory, "kernels", kc.Name.Replace("Admin", "").ToLower(), providerArr[1] + ".xml");
            // GetFullPath resolves any relative segments before the existence check.
            xmlPath = Path.GetFullPath(xmlPath);
            if (System.IO.File.Exists(xmlPath))
            {
                var markdownStream = new MemoryStream();
                // Disposing the writer flushes the Markdown into the memory stream. ToArray still
                // works on a MemoryStream after it has been closed.
                using (StreamWriter sw = new StreamWriter(markdownStream))
                {
                    XMLToMarkdown.Convert(providerArr[1], sw, xmlPath);
                }
                // StreamWriter writes UTF-8 by default, so decoding with UTF-8 gives back the text
                // that XMLToMarkdown produced.
                return Encoding.UTF8.GetString(markdownStream.ToArray());
            }
            return "内核接口XML文件不存在";
        }

        /// <summary>
        /// 首页轮播消息
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), Route("hmsg"), HttpPost]
        public async Task<AjaxResult<MsgPageDto>> HMSG(string kw, int pageIndex, int? pageSize)
        {

            return await Task.FromResult(AjaxResult<MsgPageDto>.Success(new MsgPageDto()));
        }
        #region 站内信主题

        /// <summary>
        /// 获取主题列表
        /// </summary>
        /// <param name="dataType">数据类型 1=未读数据，2=已优先级，3=已标签</param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult GetTopicData(int? dataType = null)
        {
            var result = new List<TopicInfo>();
            if (dataType != null)
            {
                // Types 1 to 4 choose the unread, marked, tagged or talk topics. Any other number,
                // or a null dataType, returns all of the user's topics.
                result = dataType switch
                {
                    1 => ServiceFinder.GetService<MessageService>().GetUnreadTopicInfos(CurOnline.UserId),
                    2 => ServiceFinder.GetService<MessageService>().GetMarkedTopicInfos(CurOnline.UserId),
                    3 => ServiceFinder.GetService<MessageService>().GetTagedTopicInfos(CurOnline.UserId),
                    4 => ServiceFinder.GetService<MessageService>().GetTalkTopicInfos(CurOnline.UserId),
                    _ => ServiceFinder.GetService<MessageService>().GetTopicInfos(CurOnline.UserId),
                };
            }
            else
            {
                result = ServiceFinder.GetService<MessageService>().GetTopicInfos(CurOnline.UserId);
            }
            var data = new { List = result };
            return Json(AjaxResult.Success(data));
        }

        /// <summary>
        /// 提交主题
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult SubmitTopic(TopicInfo model)
        {
            // The title and icon are required, and an empty description is stored as "". At least
            // one recipient id is needed before the topic is added.
            if (string.IsNullOrEmpty(model.Title))
            {
                return Json(AjaxResult.Error("缺少标题", 500));
            }
            if (string.IsNullOrEmpty(model.Description))
            {
                model.Description = "";
            }
            if (string.IsNullOrEmpty(model.Icon))
            {
                return Json(AjaxResult.Error("缺少图标", 500));
            }
            if (model.UserIds == null || model.UserIds.Count == 0)
            {
                return Json(AjaxResult.Error("缺少接收用户信息", 500));
            }

            ServiceFinder.GetService<MessageService>().AddTopicInfo(model);
            // Returns the model's ID as it stands after AddTopicInfo.
            return Json(AjaxResult.Success(model.ID, "获取成功"));
        }

        /// <summary>
        /// 删除主题
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult DelTopic(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标题", 500));
            }
            // The topic must exist before deletion. A missing id returns an error rather than
            // succeeding silently.
            var topic = ServiceFinder.GetService<MessageService>().SingleTopicInfo(id);
            if (topic == null)
            {
                return Json(AjaxResult.Error("主题不存在或已被删除", 500));
            }
            ServiceFinder.GetService<MessageService>().DelTopicInfo(topic);
            return Json(AjaxResult.Success("删除成功"));
        }

        /// <summary>
        /// 读取消息列表
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult PageTopicMessage(string topicId = "", int? isRead = null, int? isMarked = null, int pageIndex = 1, int pageSize = 10)
        {
            PageInfo pager = new PageInfo();
            // A page index below 1 becomes 1. A size outside 2 to 50 resets to 20 rather than to
            // the nearest bound, so 100 and 1 both become 20 while 50 stays 50.
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            pager.PageIndex = pageIndex;
            pager.PageSize = pageSize;
            // Both trailing filter arguments are passed as null, so the list is filtered only by
            // user and topic.
            var list = ServiceFinder.GetService<MessageService>().PageTopicMessageList(pager, CurOnline.UserId, topicId, null, null);
            var result = new { List = list, Pager = pager };
            return Json(AjaxResult.Success(result));
        }

        /// <summary>
        /// 带读取标识的消息列表
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="isRead"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult PageTopicMessageWithReadFlag(int isRead, string topicId = "", int pageIndex = 1, int pageSize = 10)
        {
            PageInfo pager = new PageInfo();
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            pager.PageIndex = pageIndex;
            pager.PageSize = pageSize;
            // Messages are filtered by the caller's isRead value. Paging is clamped in the same
            // way as PageTopicMessage.
            var list = ServiceFinder.GetService<MessageService>().PageTopicMessageLogWithReadFlag(pager, CurOnline.UserId, topicId, isRead);
            var result = new { List = list, Pager = pager };
            return Json(AjaxResult.Success(result));
        }

        /// <summary>
        /// 带标记优先级标识的消息列表
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="isMarked"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult PageTopicMessageWithMarkFlag(int isMarked, string topicId = "", int pageIndex = 1, int pageSize = 10)
        {
            PageInfo pager = new PageInfo();
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            pager.PageIndex = pageIndex;
            pager.PageSize = pageSize;
            // Messages are filtered by the caller's isMarked value. Paging is clamped in the same
            // way as PageTopicMessage.
            var list = ServiceFinder.GetService<MessageService>().PageTopicMessageLogWithMarkFlag(pager, CurOnline.UserId, topicId, isMarked);
            var result = new { List = list, Pager = pager };
            return Json(AjaxResult.Success(result));
        }

        /// <summary>
        /// 带标签的消息列表
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult PageTopicMessageWithTagFlag(string topicId = "", int pageIndex = 1, int pageSize = 10)
        {
            PageInfo pager = new PageInfo();
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            pager.PageIndex = pageIndex;
            pager.PageSize = pageSize;
            // Passes 1 as the last filter argument to select tagged messages, with the
            // second-to-last argument left null.
            var list = ServiceFinder.GetService<MessageService>().PageTopicMessageList(pager, CurOnline.UserId, topicId, null, 1);
            var result = new { List = list, Pager = pager };
            return Json(AjaxResult.Success(result));
        }
        /// <summary>
        /// 带交谈标识的消息列表
        /// </summary>
        /// <param name="topicId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), HttpPost]
        public JsonResult PageTopicMessageWithTalkFlag(string topicId = "", int pageIndex = 1, int pageSize = 10)
        {
            PageInfo pager = new PageInfo();
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            pager.PageIndex = pageIndex;
            pager.PageSize = pageSize;
            var list = ServiceFinder.GetService<MessageService>().PageTopicMessageList(pager, CurOnline.UserId, topicId, null, 1);
            var result = new { List = list, Pager = pager };
            return Json(AjaxResult.Success(result));
        }
        /// <summary>
        /// 获取消息统计
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole")]
        public JsonResult TopicMessageCount()
        {
            var all = ServiceFinder.GetService<MessageService>().TopicMessageCount(CurOnline.UserId);
            var reads = ServiceFinder.GetService<MessageService>().TopicReadMessageCount(CurOnline.UserId);
            // The unread count is the total minus the read count. For example, 12 messages with 9
            // read gives an UnreadCount of 3.
            var data = new TopicMessageCountDto() { Count = all, UnreadCount = all - reads };
            return Json(AjaxResult.Success(data));
        }
        /// <summary>
        /// 更新消息已读标记
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole")]
        public JsonResult TopicMessageRead(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标识", 500));
            }
            // Sets the message's read status to 2 for this user. The EntityBase argument carries
            // the audit fields: the updater's id, name and the current time.
            ServiceFinder.GetService<MessageService>().ChangeTopicMessageReadStatus(id, CurOnline?.UserId ?? "", 2, new EntityBase() { UpdateId = CurOnline.UserId, UpdateName = CurOnline.Username, UpdateTime = DateTime.Now });
            return Json(AjaxResult.Success("操作成功"));
        }
        /// <summary>
        /// 更新消息优先级标记
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole")]
        public JsonResult TopicMessageMark(string id, int isMarked)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标识", 500));
            }
            // The service's result is returned through ByDto, so a failed mark change reaches the
            // client with the service's message.
            var result = ServiceFinder.GetService<MessageService>().ChangeTopicMessageMarkStatus(id, CurOnline?.UserId ?? "", isMarked, new EntityBase() { UpdateId = CurOnline.UserId, UpdateName = CurOnline.Username, UpdateTime = DateTime.Now });
            return Json(AjaxResult.ByDto(result));
        }
        /// <summary>
        /// 更新消息的标签值
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole")]
        public JsonResult TopicMessageTag(string id, string tag)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少标识", 500));
            }
            // Stores the given tag string for this user's copy of the message, with the same audit
            // fields as the read update.
            ServiceFinder.GetService<MessageService>().ChangeTopicMessageTag(id, CurOnline?.UserId ?? "", tag, new EntityBase() { UpdateId = CurOnline.UserId, UpdateName = CurOnline.Username, UpdateTime = DateTime.Now });
            return Json(AjaxResult.Success("操作成功"));
        }
        #endregion


        /// <summary>
        /// 获取用户表态信息
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "RequireUserRole"), Route("userstate"), HttpPost]
        public async Task<AjaxResult<List<UserStateDto>>> UserState()
        {
            List<UserStateDto> output = new List<UserStateDto>();
            if (CurOnline != null)
            {
                // States are taken from the kernel's state machine for the current user. Each
                // StateTime is set to the time of this response, not to when the state was
                // recorded.
                var data = Kernel.StateMachine.Take(CurOnline.UserId);
                foreach (var item in data)
                {
                    output.Add(new UserStateDto() { Module = item.Module, Options = item.Options, StateTime = DateTime.Now });
                }
            }
            return await Task.FromResult(AjaxResult<List<UserStateDto>>.Success(output));
        }

        #endregion
    }
}

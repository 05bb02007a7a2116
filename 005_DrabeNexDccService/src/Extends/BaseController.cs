/*
 * Base controller that resolves a session from cookie or header tokens and derives the current
 * user, roles and data-area rights from it. Every Kernel lookup goes through the Kernel chosen in
 * the constructor. The session is cached in _user for the life of the controller instance.
 * RenderOutputBaseModel fills shared page data: navigation keys, URLs, menus and the app launcher.
 * RenderInputBaseModel stamps audit fields, which LogAct reuses when it writes action logs. The
 * QR-login helpers all post JSON through QueryMP and turn empty or unparsable replies into error
 * DTOs.
 */
using DrabeNex.DccService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc;
using DrabeNex.DccService.Framework.Contracts;

using DrabeNex.DccService.Framework;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using System.Text.Json;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

using System.Security.Claims;
using System.Collections.Concurrent;
using DrabeNex.DccService.Framework.Connector.DBLite;


using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Models.Mp;
using DrabeNex.DccService.Models.Home;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccCore.Logs;

namespace DrabeNex.DccService.Extends
{
    /// <summary>
    /// 控制器基类
    /// </summary>
    public abstract class BaseController : Controller
    {
        /// <summary>
        /// 操作平台内核
        /// </summary>
        protected Framework.Contracts.Ikernel Kernel;

        protected IServiceFinder ServiceFinder => Kernel.ServiceFinder;

        protected Framework.Contracts.Authorization.IHawkerAuthorization Authorization => Kernel.Authorization;

        protected ICached Cached => Kernel.Cached;


        /// <summary>
        /// 缺省为默认的OS
        /// </summary>
        public BaseController() {
            // Uses the fixed kernel name; the Authorization and ServiceFinder calls below go
            // through the Kernel returned here.
            Kernel = Framework.OSRuntime.Run("hmb-main");
        }

        /// <summary>
        /// 带os名称的
        /// </summary>
        /// <param name="name"></param>
        public BaseController(string name) {
            // Same as the default constructor, but a subclass chooses which kernel OSRuntime.Run
            // returns.
            Kernel = Framework.OSRuntime.Run(name);
        }


        /// <summary>
        /// Holds the session for this controller instance. CurOnline and IsAuthenticated both write
        /// it, and IsAuthenticated overwrites any value already cached.
        /// </summary>
        private Session _user { get; set; } = null;


        /// <summary>
        /// 获取当前登录用户会话信息
        /// </summary>
        protected Session CurOnline
        {
            get
            {
                // Looks up the session only while nothing is cached, so a failed lookup leaves
                // null and the next access tries again.
                if ( _user == null) {
                    string uid =HttpContext.Request.Cookies["uid"]; ;
                    string jwt = HttpContext.Request.Cookies["jwt"];
                    // Cookies win. The headers are read only when either cookie is missing, and
                    // then both values come from headers, so a cookie uid is never paired with a
                    // header jwt.
                    if(string.IsNullOrEmpty( jwt)|| string.IsNullOrEmpty(uid)) {
                        uid = HttpContext.Request.Headers["uid"];
                        jwt = HttpContext.Request.Headers["jwt"];
                    }

                    // Both values must be non-empty, but only the jwt is passed to GetSession; uid
                    // only gates the lookup. If Authorization is null, _user stays null.
                    if(!string.IsNullOrEmpty(uid)&& !string.IsNullOrEmpty(jwt)){
                        _user = Kernel.Authorization?.GetSession(jwt.ToString());


                        return _user;
                    }
                }
             return _user;
            }
        }



        private Sys_User _sysuser { get; set; } = null;
        /// <summary>
        /// While a session exists, every access queries UserService again and stores the result in
        /// _sysuser. Without a session it returns whatever was stored last, which starts as null.
        /// </summary>
        protected Sys_User CurUser => CurOnline != null ? _sysuser = Kernel.ServiceFinder.GetService<UserService>().GetUserById(CurOnline.UserId) : _sysuser;



        /// <summary>
        /// 是否为服务管理员
        /// </summary>
        protected bool IsWindowServiceOfUserRole {
            // Returns true on the first role with ProvidingWindowService equal to 1. No session or
            // an empty role list gives false.
            get {
                if (CurOnline != null) {
                    var roles = Kernel.ServiceFinder.GetService<UserService>().GetRoleListByUserId(CurOnline.UserId);
                    foreach(var item in roles) {
                        if(item.ProvidingWindowService == 1) {
                            return true;
                        }
                    }
                }
                return false;
            }
        }



        /// <summary>
        /// 当前请求是否已登录认证
        /// </summary>
        protected bool IsAuthenticated {
            // Reads the cookies first and falls back to the headers as CurOnline does. The lookup
            // result replaces _user.
            get {
                var uid = HttpContext.Request.Cookies["uid"]; ;
                var jwt = HttpContext.Request.Cookies["jwt"];
                if (string.IsNullOrEmpty(jwt) || string.IsNullOrEmpty(uid)) {
                    uid = HttpContext.Request.Headers["uid"];
                    jwt = HttpContext.Request.Headers["jwt"];
                }
                if (uid != null && jwt != null) {
                    _user = Kernel.Authorization?.GetSession(jwt.ToString());
                    return _user != null;
                }

                return false;
            }
        }






        #region 输出模型的共通部分

        /// <summary>
        /// 数据输出模型的共通部分
        /// </summary>
        [NonAction]
        public void RenderOutputBaseModel(Models.BaseModel model, bool initedMenus = true, string navigation1 = "",string navigation2="") {

            //初始化导航菜单
            if (string.IsNullOrEmpty(navigation1)) {
                // When no area token exists, the interpolation leaves the area empty. For example,
                // controller Home gives "/Home", which becomes "/home" after lowercasing.
                ControllerContext.RouteData.DataTokens.TryGetValue("area", out object area);
                var controller = ControllerContext.RouteData.Values["controller"];
                navigation1 = $"{area}/{controller}";
            }

            if (string.IsNullOrEmpty(navigation2)) {
                // Falls back to an empty string when the route has no action value.
                navigation2=ControllerContext.RouteData.Values["action"]?.ToString()??"";
            }
            //当前导航位置
             model.CurrentNavigation = new Tuple<string, string>(navigation1.ToLowerInvariant(), navigation2.ToLowerInvariant());
           

            //当前请求回退链接
            model.BackUrl = Request.Headers.TryGetValue("referer", out var backurl) ? backurl.ToString() : "/";
            //当前请求链接
            model.CurrentUrl = Request.GetDisplayUrl().ToString();

            //当前允许用户菜单
            model.CurOnline = new Session() { DisplayName = "亲" };
            // Guests get placeholder models. Both are replaced below after sign-in.
            model.CurUser = new Sys_User() { DisplayName = "亲" };

            // IsAuthenticated refreshes _user from the cookie first, so the CurOnline read that
            // follows returns that fresh session.
            if (this.IsAuthenticated&&this.CurOnline!=null) {
                model.CurOnline = CurOnline;
                model.CurUser = CurUser ?? model.CurUser;

                // Falls back to an empty role list when Authorization is absent, so views can
                // enumerate it without a null check.
                model.CurrentUserRoles = Kernel.Authorization?.GetUserRoles(CurOnline.UserId)??new List<Sys_Role>();
                if (initedMenus) {

                    // If this returns null, model.Menus is left untouched.
                    var uids = Kernel.Authorization?.AuthorizeResources(CurOnline.UserId);
                    if (uids != null) {
                        // A "*" entry grants every defined menu; otherwise FrameService filters
                        // the menus to the authorized resource IDs.
                        if (uids.Contains("*")) {
                            //获取所有定义的菜单
                            model.Menus = Kernel.ServiceFinder.GetService<FrameService>().GetMenus();
                        } else {
                            //获取用户被授权使用的菜单节点
                            model.Menus = Kernel.ServiceFinder.GetService<FrameService>().GetUserMenus(CurOnline.UserId, uids);
                        }
                    }

                }
            }



            //加载动态导航菜单
            var groupNavs = new List<AppGroupNavModel>();

            // Null for guests; the null is passed straight to GetAllByUserId.
            var userid = CurOnline?.UserId;

            var userApps = Kernel.ServiceFinder.GetService<AppUserService>().GetAllByUserId(userid);
            var groups = Kernel.ServiceFinder.GetService<AppGroupService>().AllAppGroups(0);
            // Only apps with Status 1 are listed. This filtered list is also what model.AppList
            // receives.
            var apps = Kernel.ServiceFinder.GetService<AppService>().GetAllApps(null).Where(t => t.Status==1).ToList();
            // Apps are grouped by their Group id and matched to the group list. Groups that are
            // missing or have a blank name are skipped together with all their apps.
            foreach (var item in apps.GroupBy(t => t.Group)) {
                var group = groups.FirstOrDefault(t => t.ID == item.Key);
                if (group != null && !string.IsNullOrWhiteSpace(group.Name)) {
                    var groupNav = new AppGroupNavModel() { Name = group.Name };
                    foreach (var appItem in item.ToList()) {
                        // Apps lacking an AppID, BaseUrl or AppName never appear in navigation.
                        if (!string.IsNullOrWhiteSpace(appItem.AppID) && !string.IsNullOrWhiteSpace(appItem.BaseUrl) && !string.IsNullOrWhiteSpace(appItem.AppName)) {
                            // Users with LoginType 1 see every listed app; everyone else sees only
                            // apps whose AppID appears in their AppUser records.
                            if (CurUser?.LoginType == 1 || userApps.Any(t => t.AppID == appItem.AppID)) { //注意用户权限的限制
                                var appNav = new AppNavModel() { AppID = appItem.AppID, UrlAddress = appItem.BaseUrl, Name = appItem.AppName,Cover=appItem.Cover,Description=appItem.AppDesc };
                                groupNav.Apps.Add(appNav);
                            }
                        }
                    }

                    // Groups left with no visible app are dropped, so the menu never shows an
                    // empty heading.
                    if (groupNav.Apps.Count > 0)
                        groupNavs.Add(groupNav);
                }
            }

            // Only AppGroupNav is filtered per user; AppGroupList and AppList hold all groups and
            // all Status-1 apps.
            model.AppGroupNav = groupNavs;
            model.AppGroupList = groups;
            model.AppList = apps;
        }





        #endregion




        #region 输入模型的共通部分

        /// <summary>
        /// 输入模型的共通部分
        ///    主要用于处理填充创建基本信息和上下文信息
        /// </summary>
        [NonAction]
        public virtual EntityBase RenderInputBaseModel(EntityBase model=null,bool updateInsertInfo=true) {

            // Lets callers request a bare audit record by passing nothing.
            if (model == null) {
                model = new EntityBase();
            }

      
                // Guests get the model back without any audit stamps.
                if (this.IsAuthenticated&&CurOnline!=null) {
                // Pass false on edits so the existing Add* creator fields are kept while the
                // Update* fields are refreshed.
                if (updateInsertInfo) {
                    model.AddId = CurOnline.UserId;
                    model.AddName = CurOnline.DisplayName;
                    // Uses local server time, the same as UpdateTime.
                    model.AddTime = DateTime.Now;
                }
                model.UpdateId = CurOnline.UserId;
                model.UpdateName = CurOnline.DisplayName;
                model.UpdateTime = DateTime.Now;
            }

            return model;
        }
        #endregion

        /// <summary>
        /// 获取当前用户匹配的当前业务上下文行政和物理区域编码
        ///  返回逻辑编码、行政区编码、物理编码、企业编码
        /// </summary>
        /// <returns></returns>
        protected Tuple<string,string,string,string> GetCurrActualAreaPathString() {
            // Each part stays empty when the user or its paths are missing.
            string currDataAreaCode = "";
            string currActAreaCode = "";
            string currPhyAreaCode = "";
            string currEnterpriseAreaCode = "";

       
            // The guard checks LogicalDataAreaIds, but the value built below comes from
            // ActualAreaPaths.
            if (CurUser!=null&&CurUser.LogicalDataAreaIds != null) {

                // The paths are joined with no separator, then split on '|'. For example,
                // "L01|A01|P01|E01" yields the whole string as the first item, then "A01", "P01"
                // and "E01". The input "L01|A01" yields "A01" with the last two parts empty.
                currDataAreaCode = string.Join("",CurUser.ActualAreaPaths);

                if (!string.IsNullOrEmpty(currDataAreaCode)) {
                    var actPaths = currDataAreaCode.Split('|');
                    if (actPaths.Length > 1) {
                        currActAreaCode = actPaths[1];
                    }
                    if (actPaths.Length > 2) {
                        currPhyAreaCode = actPaths[2];
                    }

                    if (actPaths.Length > 3) {
                        currEnterpriseAreaCode = actPaths[3];
                    }
                }
            }


            return new Tuple<string, string, string, string>(currDataAreaCode, currActAreaCode, currPhyAreaCode, currEnterpriseAreaCode);
        }



        /// <summary>
        /// 获取当前用户匹配的数据权限区域
        ///   判断角色和用户匹配的行政区域+用户绑定的行政区域
        /// </summary>
        /// <returns></returns>
        protected List<string> GetCurrUserDataAreaCodes() {
            // No session gives an empty list rather than null.
            if (CurOnline == null) {
                return new List<string>();
            }
            var localDataAreaCodes = new List<string>();

            var roleList = Kernel.Authorization?.GetUserRoles(CurOnline.UserId);
            if (roleList != null) {

                foreach (var role in roleList) {
                    if (role.DataAreaCodes != null) {
                        foreach (var item in role.DataAreaCodes) {
                            if (!string.IsNullOrEmpty(item)) {
                                // Role codes carry rights after '#'; only the area part is kept.
                                // For example, "330100#read" becomes "330100".
                                localDataAreaCodes.Add(item.Split('#')[0]);
                            }
                        }
                    }
                }

                //添加用户直接授权的数据域
                if (CurUser.LogicalDataAreaIds != null && CurUser.LogicalDataAreaIds.Count > 0) {
                    // The user's directly bound IDs are added as they are, without any '#'
                    // splitting.
                    localDataAreaCodes.AddRange(CurUser.LogicalDataAreaIds);
                }
                // Distinct removes codes granted both by a role and directly.
                return localDataAreaCodes.Distinct().ToList();
            } else {
                // When Authorization is null, the user's direct IDs are not returned either.
                return new List<string>();
            }
        }


        /// <summary>
        /// 获取当前用户匹配的数据权限区域
        ///   判断角色和用户匹配的行政区域+用户绑定的行政区域
        /// </summary>
        /// <returns></returns>
        protected List<LogicalDataArea> GetCurrUserDataAreaCodesB() {

            if (CurOnline == null) {
                return new List<LogicalDataArea>();
            }


            var localDataAreaCodes = new List<string>();


            // Unlike GetCurrUserDataAreaCodes, a missing Authorization yields no roles here but
            // still lets the user's direct IDs through.
            var roleList = Kernel.Authorization?.GetUserRoles(CurOnline.UserId)??new List<Sys_Role>();
            foreach (var role in roleList) {
                if (role.DataAreaCodes != null) {
                    foreach (var item in role.DataAreaCodes) {
                        if (!string.IsNullOrEmpty(item)) {
                            localDataAreaCodes.Add(item.Split('#')[0]);
                        }
                    }
                }
            }

            //添加用户直接授权的行政区域
            if (CurUser.LogicalDataAreaIds != null && CurUser.LogicalDataAreaIds.Count > 0) {
                localDataAreaCodes.AddRange(CurUser.LogicalDataAreaIds);
            }
            
             // The deduplicated codes are resolved into LogicalDataArea records by
             // DataAreaService.
             return Kernel.ServiceFinder.GetService<DataAreaService>().GetDataAreaListByAreaAreaCodes(localDataAreaCodes.Distinct().ToArray());
        }



        /// <summary>
        /// 判断是否为当前用户的权限
        /// </summary>
        /// <param name="dataAreaCode"></param>
        /// <param name="targetRights"></param>
        /// <returns></returns>
        protected bool HasDataAreaRightOfCurrUser(string dataAreaCode, string[] targetRights) {

            // No session means no right.
            if (CurOnline == null) {
                return false;
            }


            bool hasResult = false;
            var roleList = Kernel.Authorization?.GetUserRoles(CurOnline.UserId)??new List<Sys_Role>();
            foreach (var role in roleList) {
                if (role.DataAreaCodes != null) {
                    // A role qualifies when any of its codes starts with dataAreaCode, so this is
                    // a prefix match: "3301" matches "330102#edit".
                    if (role.DataAreaCodes.Where(w => w.StartsWith(dataAreaCode)).Count() > 0) {
                        foreach (var tr in targetRights) {
                            // Looks for "#" plus the right in the codes of the role that match the
                            // area. For example, codes ["330102#edit"], area "3301" and rights
                            // ["edit"] give true.
                            if (role.DataAreaCodes.Where(w => w.StartsWith(dataAreaCode) && w.Contains("#" + tr)).Count() > 0) {
                                return true;
                            }
                        }
                    }
                }
            }

            // Reached only when no role matched; hasResult is never changed and stays false.
            return hasResult;
        }



        /// <summary>
        /// JSON 结果转换
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [NonAction]
        protected JsonResult DTOResult(AnyDTO dto) {
            // The non-generic DTO counts as successful on code "200". On failure, 500 goes into
            // AjaxResult.Error, and the JsonResult itself gets no HTTP status code.
            if (dto.CheckSuccess("200")) {
                return Json(AjaxResult.Success(dto.ResultData, dto.Message));
            }

            return Json(AjaxResult.Error(dto.Message, 500));
        }


        /// <summary>
        /// JSON 结果转换
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [NonAction]
        protected JsonResult DTOResult<T>(AnyDTO<T> dto) where T : class, new() {
            // The generic DTO checks for "Success" instead of "200".
            if (dto.CheckSuccess("Success")) {
                return Json(AjaxResult.Success(dto.ResultData, dto.Message));
            }

            return Json(AjaxResult.Error(dto.Message, 500));
        }



        /// <summary>
        /// 获取错误信息页
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="code"></param>
        protected virtual ActionResult ShowMessagePage(string message, string title = "", int code = 404, Dictionary<string, string> urls = null, bool showLinkers = true) {
            // Fills the full base model, menus included, so the error page renders inside the
            // normal layout.
            var model = new ErrorMsgModel();
            this.RenderOutputBaseModel(model);
            // Blank arguments fall back to default title and message texts.
            model.Title = string.IsNullOrEmpty(title) ? "出错了" : title;
            model.Message = string.IsNullOrEmpty(message) ? "很抱歉，系统出现了错误" : message;
            model.Code = code;
            model.Urls = urls;
            model.ShowLinkers = showLinkers;

            // Renders the shared "_ErrorMsg" view no matter which controller calls it.
            return View("_ErrorMsg", model);
        }




        #region Cookie操作
        /// <summary>
        /// 获取Cookie 字符串
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected string ReadCookie(string key) =>
             this.HttpContext.Request.Cookies.ContainsKey(key) ? this.HttpContext.Request.Cookies[key]?.ToString() ?? "" : string.Empty;

        /// <summary>
        /// 写入Cookie
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        protected void WriteCookie(string key, string value, CookieOptions options = null) {

            // Delete is issued before Append for the same key. Without options, the appended
            // cookie uses the framework's default CookieOptions.
            this.HttpContext.Response.Cookies.Delete(key);
            if (options != null)
                this.HttpContext.Response.Cookies.Append(key, value, options);
            else
                this.HttpContext.Response.Cookies.Append(key, value);
        }



        /// <summary>
        /// 写入Cookie
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        protected void WriteCookie(string key, string value, DateTime dateTime) {

            this.HttpContext.Response.Cookies.Delete(key);
            // The DateTimeOffset constructor treats a Local or Unspecified DateTime as local time
            // when it sets Expires.
            this.HttpContext.Response.Cookies.Append(key, value, new CookieOptions(){Expires=new DateTimeOffset(dateTime)});

        }
        #endregion



        /// <summary>
        /// 记录用户行为操作日志
        /// </summary>
        /// <param name="module"></param>
        /// <param name="table"></param>
        /// <param name="actType"></param>
        /// <param name="actId"></param>
        /// <param name="message"></param>
        /// <param name="data"></param>
        protected void LogAct<T>(string module,string table,string actType,string actId,string message, T data=null) where T:class {
            // Guests are logged with an empty UserId.
            var actlog = new Sys_UserActLog() { 
                ActType=actType,ActId=actId,
                UserId= CurOnline?.UserId??"",
                Table=table,
                Module=module,
                Message=message,
               
            };

            
            if(data != null) {
                // The payload is stored as a JSON string only when data is given.
                actlog.Data=data.ToJson<T>();
            }
            this.RenderInputBaseModel(actlog, true);
            // The write happens synchronously during the calling action.
            Kernel.ServiceFinder.GetService<UserService>().AddSysUserActLog(actlog);
            
            
        }


        /// <summary>
        /// 记录用户行为操作日志
        /// </summary>
        /// <param name="module"></param>
        /// <param name="table"></param>
        /// <param name="actType"></param>
        /// <param name="actId"></param>
        /// <param name="message"></param>
        protected void LogAct(string module, string table, string actType, string actId, string message) {
            // Same as the generic overload, with no Data payload.
            var actlog = new Sys_UserActLog() {
                ActType = actType,
                ActId = actId,
                UserId = CurOnline?.UserId ?? "",
                Table = table,
                Module = module,
                Message = message,

            };
            // Stamps audit fields before saving, exactly as the generic overload does.
            this.RenderInputBaseModel(actlog, true);
            Kernel.ServiceFinder.GetService<UserService>().AddSysUserActLog(actlog);


        }



        #region 移动端的处理

        /// <summary>
        /// 判断用户终端是否为手机终端
        /// </summary>
        /// <param name="userAgent"></param>
        /// <returns></returns>
        protected bool IsMobile(string userAgent) {
            #region windows平台的浏览器
            //手机
            Regex agentLittle = new Regex(@"(android|bb\d+|meego).+mobile|avantgo|bada\/|blackberry|blazer|compal|elaine|fennec|hiptop|iemobile|ip(hone|od)|iris|kindle|lge |maemo|midp|mmp|netfront|opera m(ob|in)i|palm( os)?|phone|p(ixi|re)\/|plucker|pocket|psp|series(4|6)0|symbian|treo|up\.(browser|link)|vodafone|wap|windows (ce|phone)|xda|xiino", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            //平板
            Regex agentbig = new Regex(@"(android|bb\d+|meego).+tablet|ipad|playbook|silk", RegexOptions.IgnoreCase | RegexOptions.Multiline);

            // Returns true when either the phone pattern or the tablet pattern matches. IsMatch
            // throws on a null userAgent, so callers must pass a string.
            if (agentLittle.IsMatch(userAgent) || agentbig.IsMatch(userAgent)) {
                return true;
            }
            #endregion

            // Any user agent matching neither pattern counts as desktop.
            return false;
        }


        #endregion


        /// <summary>
        /// 返回Url引用
        /// </summary>
        /// <returns></returns>
        protected string UrlReferrer() {
            // Returns an empty string when the request has no Referer header.
            return Request.Headers["Referer"].ToString();
        }



        #region 公众号接口

        private static readonly HttpClient _mpClient = new HttpClient(new HttpClientHandler() { AutomaticDecompression = DecompressionMethods.None });

        /// <summary>
        /// 以JSON方式请求公众号接口
        /// </summary>
        /// <param name="address"></param>
        /// <param name="postData"></param>
        /// <returns></returns>
        protected string QueryMP(string address, object postData) {
            // The address is appended directly, so the configured base must end with '/' for
            // addresses like "ThirdPart/UserGetLoginQRCode" to form a valid URL.
            string url = Framework.OSRuntime.Config.HMBOSMPApi + address;
            var client = _mpClient;
            {
                // The body is the ToJson serialization of postData, sent with a JSON content type.
                var content = new StringContent(postData.ToJson<object>());
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // Blocks on both the send and the read. Network or HTTP failures surface as
                // exceptions to the caller, which sees the raw response text.
                return client.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result;
            }
        }


        /// <summary>
        /// 获取登录二维码
        /// </summary>
        /// <returns></returns>
        protected AnySimpleDTO<LoginQRCodeModel> GetLoginQRCode() {
            // QueryMP runs before the try block, so transport exceptions reach the caller; only
            // parsing is guarded.
            string result = QueryMP("ThirdPart/UserGetLoginQRCode", new { });
            try {
                if (!string.IsNullOrEmpty(result)) {
                    // An empty reply, a parse exception or a null result all fall through to the
                    // error DTO below.
                    var dto = JsonHelper.ToObject<AnySimpleDTO<LoginQRCodeModel>>(result);
                    if (dto != null) {
                        return dto;
                    }
                }
            } catch (Exception) {
            }
            // The caller always gets a DTO back, never null.
            return AnySimpleDTO<LoginQRCodeModel>.Error(AnySimpleCode.登录二维码获取失败, null);
        }


        /// <summary>
        /// 检测用户扫码登录结果
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        protected AnySimpleDTO<LoginQRCodeResultModel> CheckLoginResult(string userid) {
            // The anonymous object is sent as a JSON property named userid.
            string result = QueryMP("ThirdPart/UserCheckLoginResult", new { userid });
            try {
                if (!string.IsNullOrEmpty(result)) {
                    var dto = JsonHelper.ToObject<AnySimpleDTO<LoginQRCodeResultModel>>(result);
                    if (dto != null) {
                        return dto;
                    }
                }
            } catch (Exception) {
            }
            return AnySimpleDTO<LoginQRCodeResultModel>.Error(AnySimpleCode.检测用户授权登录异常, null);
        }


        /// <summary>
        /// 发送公众号绑定消息
        /// </summary>
        /// <param name="openids"></param>
        /// <param name="user"></param>
        protected void SendMpBindMessage(string openids, string user) {
            string result = QueryMP("ThirdPart/SendMpBindMessage", new { openids, user });
            try {
                if (!string.IsNullOrEmpty(result)) {
                    var dto = JsonHelper.ToObject<AnySimpleDTO>(result);
                    // Only replies flagged IsError are logged; successes and empty replies pass
                    // silently, and nothing is returned to the caller.
                    if (dto != null && dto.IsError) {
                        LogHelper.Debug($"【绑定消息发送失败】:openid={openids};message={dto.Data}");
                    }
                }
            } catch (Exception e) {
                // Parse failures are logged with their stack trace and not rethrown.
                LogHelper.Debug($"【绑定消息发送异常】:openid={openids};message={e.Message},trace={e.StackTrace}");
            }
        }

        #endregion
    }
}

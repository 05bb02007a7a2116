/*
 * Serves signed-in users' account pages and JSON endpoints: changing the password, showing
 * personal info, and binding or unbinding third-party (WeChat) accounts, plus anonymous endpoints
 * that poll scan and login-QR state. Each action fetches UserService through Kernel.ServiceFinder
 * on every call and keeps no state of its own between requests. Both binding actions follow one
 * pattern: look up an existing record, then either insert a new Sys_User_ThirdParty or overwrite
 * the one found. Results go back as AjaxResult-wrapped JSON, except the two login-QR actions,
 * which serialize their DTO directly.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using static DrabeNex.DccService.Framework.OSRuntime;
using DrabeNex.DccService.Extends;
using DrabeNex.DccService.Models.Infrastructure;
using DrabeNex.DccService.Models.Mp;
using System;
using System.Linq;

namespace DrabeNex.DccService.Controllers
{
    public class AccountController : BaseController
    {
        [Authorize(Policy = "RequireUserRole")]
        public ActionResult ModifyPassword(int t = 0)
        {
            // The t query value reaches the view untouched through ViewBag and is 0 when absent.
            ViewBag.t = t;

            //用户个人信息
            UserInfoModel model = new UserInfoModel();
            this.RenderOutputBaseModel(model);

            return View(model);
        }

        [Authorize(Policy = "RequireUserRole")]
        [HttpPost]
        public JsonResult SubmitModifyPassword(string Password, string NewPassword)
        {
            //用户的ID
            string userId = this.CurOnline?.UserId;

            //如果用户ID为空，那么直接返回
            if (String.IsNullOrWhiteSpace(userId))
            {
                return Json(AjaxResult.Error("请用户先登录"));
            }

            // Only null or empty is rejected; a new password of spaces alone passes this check and
            // becomes empty after the Trim further down.
            if (String.IsNullOrEmpty(NewPassword))
            {
                return Json(AjaxResult.Error("请输入新密码"));
            }

            // The old password is trimmed (null becomes empty), hashed with ToMD5 over UTF-8 and
            // compared with the stored Password, so the stored value must be in that hashed form;
            // on a match the fetched entity is edited in place.
            UserService ds = Kernel.ServiceFinder.GetService<UserService>();
            //得到更新之前的用户数据
            Sys_User user = ds.GetUserById(userId);

            //校验密码
            if (user.Password != (Password ?? String.Empty).Trim().ToMD5("utf-8"))
            {
                return Json(AjaxResult.Error("原始密码输入错误"));
            }
            else
            {
                // The new value is only trimmed here before it is handed to UpdateUser.
                user.Password = NewPassword.Trim();
            }

            //更新时，公有信息项的输入
            this.RenderInputBaseModel(user, false);
            // Audit fields are filled for an update (false) before saving; the call counts as
            // success only when CheckSuccess matches the code Success, otherwise the DTO's own
            // error is returned.
            AnyDTO<Sys_User> result = ds.UpdateUser(user, true, false);

            if (result.CheckSuccess("Success") == false)
            {
                //更新有误
                return Json(AjaxResult.ByDto(result));
            }

            return Json(AjaxResult.Success("密码修改成功"));
        }

        [AllowAnonymous]
        public JsonResult _CheckWechatScan(string bindKey)
        {
            // The scan state is read from cache under wechatBind_ plus the caller's key as a
            // dynamic object; a missing entry or scaned being false both answer not scanned, and
            // openId and nickName are read only once scaned is true.
            dynamic bindInfo = Kernel.Cached.StringGet<dynamic>("wechatBind_" + bindKey);
            if (bindInfo != null && (bool)bindInfo.scaned)
            {
                string openId = (string)bindInfo.openId;
                string nickName = (string)bindInfo.nickName;
                return Json(AjaxResult.Success(new { openId = openId, nickName = nickName }, "用户已扫码"));
            }
            else
            {
                return Json(AjaxResult.Error("用户未扫码"));
            }
        }

        [Authorize(Policy = "RequireUserRole")]
        [HttpPost]
        public ActionResult _BindWechat(string openId, string nickName, string thirdType = "wx")
        {
            string userId = this.CurUser.ID;
            Sys_User_ThirdParty thirdParty = Kernel.ServiceFinder.GetService<UserService>().SingleThirdParty(thirdType, userId, openId);
            // A record for this exact type, user and openId means nothing is written and success
            // is reported again, so a repeated call adds no record.
            if (thirdParty != null)
            {
                //如果该微信已经绑定，重复绑定
                return Json(AjaxResult.Success(openId, "当前账号与该微信号已绑定，无需重复绑定"));
            }

            //获取微信绑定账户，用于更新
            thirdParty = Kernel.ServiceFinder.GetService<UserService>().SingleThirdParty(thirdType, userId, "");

            // The second lookup passes an empty openId; a record it returns is reused and
            // overwritten with the new openId and nickname instead of adding another, and both
            // paths stamp the current system auth code as the app id.
            if (thirdParty == null)
            {
                thirdParty = new Sys_User_ThirdParty
                {
                    OpenID = openId,
                    Status = 1,
                    ThirdPartyAppId = SysInfo.SysAuth.Code,
                    ThirdpartyType = thirdType,
                    UserId = userId,
                    NickName = nickName,
                };
                // Audit fields are filled for a new record (true) here and for an update (false)
                // in the other branch.
                this.RenderInputBaseModel(thirdParty, true);
                Kernel.ServiceFinder.GetService<UserService>().AddThirdPartyInfo(thirdParty);
            }
            else
            {
                thirdParty.OpenID = openId;
                thirdParty.Status = 1;
                thirdParty.NickName = nickName;
                thirdParty.ThirdPartyAppId = SysInfo.SysAuth.Code;
                this.RenderInputBaseModel(thirdParty, false);
                Kernel.ServiceFinder.GetService<UserService>().UpdateThirdPartyInfo(thirdParty);
            }
            
            return Json(AjaxResult.Success(openId, "绑定成功"));
        }

        [Authorize(Policy = "RequireUserRole")]
        public ActionResult PersonalInfo()
        {
            //用户个人信息
            UserInfoModel model = new UserInfoModel();
            this.RenderOutputBaseModel(model);

            // Result and UserInfo are assigned only when found, so the view keeps the model's
            // defaults for whichever lookup returns null.
            Sys_User user = Kernel.ServiceFinder.GetService<UserService>().GetUserById(this.CurOnline.UserId);
            if (user != null)
            {
                model.Result = user;
            }

            //得到用户信息
            Sys_UserInfo userInfo = Kernel.ServiceFinder.GetService<UserService>().SingleUserInfoByUserId(model.CurOnline.UserId);
            if (userInfo != null)
            {
                model.UserInfo = userInfo;
            }

            return View(model);
        }

        [Authorize(Policy = "RequireUserRole")]
        public ActionResult GetUserInfo()
        {
            string userId = this.CurUser.ID;
            Sys_User user = Kernel.ServiceFinder.GetService<UserService>().GetUserById(userId);
            //获取微信绑定账户信息
            Sys_User_ThirdParty thirdParty = Kernel.ServiceFinder.GetService<UserService>().SingleThirdParty("wx", userId, string.Empty);
            // IsWebchatBind is true when the lookup with type wx and an empty openId returns a
            // record for this user.
            var result = new
            {
                ID = user.ID,
                LoginName = user.LoginName,
                DisplayName = user.DisplayName,
                IsWebchatBind = thirdParty != null
            };
            return Json(AjaxResult.Success(result));
        }

        [Authorize(Policy = "RequireUserRole")]
        [HttpPost]
        public ActionResult SubmitBindQRCode(string type,string openid,string unionid)
        {
            string userId = this.CurUser.ID;
            // All four values must be non-blank; a request missing unionid, for example, is
            // rejected before any lookup.
            if (string.IsNullOrWhiteSpace(userId) || string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(openid) || string.IsNullOrWhiteSpace(unionid))
            {
                return Json(AjaxResult.Error("参数错误，请重试"));
            }

            // This lookup passes an empty userId with the given openid; a hit rejects the bind
            // with the already-bound message.
            Sys_User_ThirdParty thirdParty = Kernel.ServiceFinder.GetService<UserService>().SingleThirdParty(type,"",openid);
            if (thirdParty != null)
            {
                return Json(AjaxResult.Error("该微信号已绑定本系统中用户，如需更换请先解绑"));
            }
            //获取绑定账户
            thirdParty = Kernel.ServiceFinder.GetService<UserService>().SingleThirdParty(type, userId, "");
            //判断是否绑定过
            if (thirdParty == null)
            {
                // Unlike _BindWechat, the audit fields are set directly instead of through
                // RenderInputBaseModel, and UnionId is stored as well.
                thirdParty = new Sys_User_ThirdParty
                {
                    UserId = userId,
                    ThirdPartyAppId = SysInfo.SysAuth.Code,
                    ThirdpartyType = type,
                    UnionId = unionid,
                    OpenID = openid,
                    Status = 1,
                    AddId = CurUser.ID,
                    AddName = CurUser.DisplayName,
                    AddTime = DateTime.Now,
                    UpdateId = CurUser.ID,
                    UpdateName = CurUser.DisplayName,
                    UpdateTime = DateTime.Now,
                };
                Kernel.ServiceFinder.GetService<UserService>().AddThirdPartyInfo(thirdParty);
            }
            else
            {
                thirdParty.ThirdPartyAppId = SysInfo.SysAuth.Code;
                thirdParty.UnionId = unionid;
                thirdParty.OpenID = openid;
                thirdParty.Status = 1;
                thirdParty.UpdateId = CurUser.ID;
                thirdParty.UpdateName = CurUser.DisplayName;
                thirdParty.UpdateTime = DateTime.Now;
                Kernel.ServiceFinder.GetService<UserService>().UpdateThirdPartyInfo(thirdParty);
            }
            return Json(AjaxResult.Success("绑定成功"));

        }

        [Authorize(Policy = "RequireUserRole")]
        [HttpPost]
        public ActionResult SubmitUnbindQRCode(string ids)
        {
            if (string.IsNullOrWhiteSpace(ids))
            {
                return Json(AjaxResult.Error("参数错误"));
            }
            // ids is a comma list: "3,7" gives ["3","7"], and because Split keeps empty pieces,
            // "3,,7" also passes an empty string; the current user's ID goes along with the list.
            string[] dellist = ids.Split(',').ToArray();
            var dto= Kernel.ServiceFinder.GetService<UserService>().DeleteThirdPartyInfo(CurUser.ID, dellist);
            return Json(AjaxResult.ByDto(dto));

        }

        [Authorize(Policy = "RequireUserRole")]
        public ActionResult ThirdPartyList(string appid)
        {
            string userId = this.CurUser.ID;
            // appid is forwarded unchanged as the second filter.
            var dto = Kernel.ServiceFinder.GetService<UserService>().ThirdPartyList(userId, appid);
            return Json(AjaxResult.ByDto(dto));
        }

        [AllowAnonymous]
        public IActionResult UserGetLoginQRCode()
        {
            // Anonymous; the DTO is serialized as is, not wrapped in AjaxResult, so clients read
            // its own fields.
            AnySimpleDTO<LoginQRCodeModel> dto = this.GetLoginQRCode();
            return Json(dto);
        }

        [AllowAnonymous]
        public IActionResult UserCheckLoginResult(string userid)
        {
            // Polls the login outcome for the given userid and returns the same unwrapped DTO
            // shape.
            AnySimpleDTO<LoginQRCodeResultModel> dto = this.CheckLoginResult(userid);
            return Json(dto);
        }
    }
}

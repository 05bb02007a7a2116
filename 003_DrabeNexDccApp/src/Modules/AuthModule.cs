/*
 * Handles "auth": a page signed in on the server hands its session to the client (the module server
 * has already taken the token and uid from the request headers). The user's names are read from the
 * server (GetPersonalInfo) into the token, the temporary data is told the user and the main window
 * shows the user. The reply carries the user.
 */
using System.Net;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class AuthModule : BaseModule, IModule
    {
        public AuthModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "auth";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            if (acs == null) return AjaxResult.Error("请先在浏览器内登录", 401);
            var user = GetCurrentUserInfo<UserDto>(acs);
            if (user == null || user.IsError || user.Data == null)
            {
                return AjaxResult.Error(user?.Message ?? "授权失败：无法读取用户信息", 401);
            }
            acs.Username = user.Data.LoginName;
            acs.DisplayName = user.Data.DisplayName;
            SELBETROEnviroment.AccessToken = acs;
            DrabeNex.DccCore.TemporaryData.Instance.UserID = acs.UserId;
            UIRequest.ProcessRequest(() => AppInitializer.MainForm?.RenderCurrentUser());
            return AjaxResult.Success(user.Data);
        }
    }
}

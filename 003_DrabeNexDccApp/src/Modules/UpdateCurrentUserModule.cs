/*
 * Handles "updateCurrentUser" by fetching the current user with the shared token, copying the
 * login and display names into that token and asking the main form to redraw the user display.
 * With no token nothing is fetched, and the result is "ok" either way.
 */
using DrabeNex.DccApp.Views;
using DrabeNex.DccShare;
using System.Net;

namespace DrabeNex.DccApp.Modules
{
    public class UpdateCurrentUserModule : BaseModule, IModule
    {

        public UpdateCurrentUserModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "updateCurrentUser";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            if (SELBETROEnviroment.AccessToken != null)
            {
                var userDto = GetCurrentUserInfo<UserDto>(SELBETROEnviroment.AccessToken);
                // Only a null response is skipped; the names are copied from Data as returned.
                if (userDto != null)
                {
                    SELBETROEnviroment.AccessToken.Username = userDto.Data.LoginName;
                    SELBETROEnviroment.AccessToken.DisplayName = userDto.Data.DisplayName;
                    AppInitializer.MainForm.RenderCurrentUser();
                }
            }
            return AjaxResult.Success("ok");
        }
    }
}

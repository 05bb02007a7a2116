/*
 * Handles "logout" by clearing the shared access token and then asking the main form to log out,
 * returning "ok".
 */
using DrabeNex.DccApp.Views;
using DrabeNex.DccShare;
using System.Net;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Modules
{
    public class LogoutModule : BaseModule, IModule
    {
        public LogoutModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "logout";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            // The token is cleared before doLogout runs, so any code reading
            // SELBETROEnviroment.AccessToken during the logout already finds it null.
            SELBETROEnviroment.AccessToken = null;
            AppInitializer.MainForm.doLogout();
            return AjaxResult.Success("ok");
        }
    }
}

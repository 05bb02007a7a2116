/*
 * Handles "closeapp" (param appid): closes the app windows that "openapp" opened for that app
 * (all app windows when appid is blank).
 */
using System.Collections.Specialized;
using System.Net;
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class CloseAppModule : BaseModule, IModule
    {
        public CloseAppModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "closeapp";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new[] { "appid" }, context, args);
            var appid = kvs.Get("appid");
            var closed = 0;
            UIRequest.ProcessRequest(() =>
            {
                foreach (var frm in Application.OpenForms.OfType<AppHostFrm>().ToList())
                {
                    if (string.IsNullOrEmpty(appid) || frm.App?.AppID == appid)
                    {
                        frm.Close();
                        closed++;
                    }
                }
            });
            return closed > 0 ? AjaxResult.Success(closed) : AjaxResult.Error("应用未打开", 404);
        }
    }
}

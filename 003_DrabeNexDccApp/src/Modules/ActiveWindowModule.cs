/*
 * Handles "activewindow": shows the main window and brings it to the front.
 */
using System.Net;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class ActiveWindowModule : BaseModule, IModule
    {
        public ActiveWindowModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "activewindow";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            UIRequest.ProcessRequest(() =>
            {
                AppInitializer.MainForm.ShowWindow();
                if (AppInitializer.MainForm is Form form)
                {
                    form.Activate();
                    form.BringToFront();
                }
            });
            return AjaxResult.Success("ok");
        }
    }
}

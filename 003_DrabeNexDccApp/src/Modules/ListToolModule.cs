/*
 * Returns the add-on tools of app type 1 from the main config's extension resources that are
 * placed in the web tool area or among the web row actions, for the page to list.
 */
using DrabeNex.DccShare;
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Modules
{
    public class ListToolModule : BaseModule, IModule
    {
        public ListToolModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "listtool";
        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
           var data = SELBETROEnviroment.MainConfig.ExtendResources.Where(w => w.AppType == 1 && (w.Positions.Contains(ExtendResourcePosition.WebTool) || w.Positions.Contains(ExtendResourcePosition.WebRowActions)));
            return AjaxResult.Success(data??new ExtendResourceConfig[] { });
        }
    }
}

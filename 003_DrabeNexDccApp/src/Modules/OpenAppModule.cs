/*
 * Handles "openapp" by checking that the requested app ID appears in the app list reported by
 * ServerSearcher.CheckOS and, if so, opening an AppHostFrm with the configured DCC app URL. The
 * window is created on the main form's thread. Show does not wait for it to close, so success
 * returns once it appears. A failed check, null data or an absent app all give the same
 * not-installed error.
 */
using DrabeNex.DccApp.Components;
using DrabeNex.DccApp.Components.ServerManage;
using DrabeNex.DccApp.Core;
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccOfficialTools;
using DrabeNex.DccShare;
using System.Collections.Specialized;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Modules
{
    public class OpenAppModule : BaseModule, IModule
    {
        public OpenAppModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }


        public string Code => "openapp";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            //反序列化参数
            NameValueCollection kvs = GetKeyValues(new string[] { "appid" }, context, args);
            string appid = kvs.Get("appid");
            if (string.IsNullOrEmpty(appid))
            {
                return AjaxResult.Error("缺少应用AppId", 500);
            }
            // CheckOS is called with an empty argument, and its data is read only when IsError is
            // false.
            var result = ServerSearcher.Instance.CheckOS("");
            if (result.IsError == false)
            {
                if (result.Data != null)
                {
                    // The first app whose AppID is exactly equal, case included, is opened.
                    var app = result.Data.AppList.FirstOrDefault(w => w.AppID == appid);
                    if (app != null)
                    {
                        UIRequest.ProcessRequest(() =>
                        {
                            AppHostFrm appHostFrm = new AppHostFrm(app, SELBETROEnviroment.MainConfig.DCCAppUrl);
                            appHostFrm.Show();
                        });

                        return AjaxResult.Success();
                    }
                    else
                    {
                        return AjaxResult.Error("应用未安装!", 500);
                    }

                }
                else
                {
                    return AjaxResult.Error("应用未安装!", 500);
                }
            }
            else
            {
                return AjaxResult.Error("应用未安装!", 500);
            }
        }
    }
}

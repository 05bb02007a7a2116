/*
 * Handles "opentool" by finding the installed tool whose AppId matches the request and showing its
 * ToolHostFrm as a modal dialog with the requested method. ShowDialog runs inside ProcessRequest,
 * which waits on Invoke. As a result, success is returned only after the user closes the tool
 * window.
 */
using DrabeNex.DccApp.Components;
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Modules
{
    public class OpenToolModule : BaseModule, IModule
    {
        public OpenToolModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }


        public string Code => "opentool";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            //反序列化参数
            NameValueCollection kvs = GetKeyValues(new string[] { "appid", "files","method" }, context, args);
            string appid = kvs.Get("appid");
            string files = kvs.Get("files");
            // method falls back to an empty string so the tool window always receives a non-null
            // value.
            string method = kvs.Get("method")??"";
            if (string.IsNullOrEmpty(appid))
            {
                return AjaxResult.Error("缺少文件列表", 500);
            }


            // Only tools present in the main config's extension resources can be opened; others
            // get the install-first error.
            var config = SELBETROEnviroment.MainConfig.ExtendResources.FirstOrDefault(w => w.AppId == appid);
            if (config != null)
            {
                UIRequest.ProcessRequest(() =>
                {
                    ToolHostFrm appHostFrm = new ToolHostFrm(config, method);
                    appHostFrm.BringToFront();
                    appHostFrm.Focus();
                    appHostFrm.ShowDialog();
                });

                return AjaxResult.Success();
            }
            else
            {
                return AjaxResult.Error("工具未安装，请前往工具库安装该工具!", 500);
            }
        }
    }
}

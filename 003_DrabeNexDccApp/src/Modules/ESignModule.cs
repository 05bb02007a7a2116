/*
 * Handles "esign" (param id): opens the e-signature window for the server file the page names.
 */
using System.Collections.Specialized;
using System.Net;
using DrabeNex.DccApp.Views.ESign;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class ESignModule : BaseModule, IModule
    {
        public ESignModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "esign";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new[] { "id" }, context, args);
            var id = kvs.Get("id");
            if (string.IsNullOrWhiteSpace(id)) return AjaxResult.Error("缺少文件ID", 500);
            UIRequest.ProcessRequest(() => new ESignDeelFrm(id).Show());
            return AjaxResult.Success("ok");
        }
    }
}

/*
 * Handles "eaudit" (param id): opens the annotation window (one at a time) for the file the page
 * names; its pass/back results go to the page with that file id.
 */
using System.Collections.Specialized;
using System.Net;
using DrabeNex.DccApp.Components.Cache;
using DrabeNex.DccApp.Views.EAudit;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class EAuditModule : BaseModule, IModule
    {
        public EAuditModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "eaudit";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new[] { "id" }, context, args);
            var id = kvs.Get("id") ?? "";
            UIRequest.ProcessRequest(() =>
            {
                FormCacheHelper.ShowSingle<RFAuditerFrm>(null, (frm, isNew) => frm.TryAddFile(id));
            });
            return AjaxResult.Success("ok");
        }
    }
}

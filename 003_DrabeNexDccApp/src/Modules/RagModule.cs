/*
 * Handles "rag" by checking for a kw value; with or without one it returns the same error result,
 * so the page never gets data here.
 */
using DrabeNex.DccShare;
using System.Collections.Specialized;
using System.Net;

namespace DrabeNex.DccApp.Modules
{
    public class RagModule : BaseModule, IModule
    {
        public RagModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "rag";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new string[] { "kw" }, context, args);
            // An empty kw counts as missing, like an absent one.
            bool hasKw = !string.IsNullOrEmpty(kvs.Get("kw"));
            if (!hasKw)
            {
                return AjaxResult.Error("缺少关键词", 500);
            }

            return AjaxResult.Error("缺少关键词", 500);
        }
    }
}

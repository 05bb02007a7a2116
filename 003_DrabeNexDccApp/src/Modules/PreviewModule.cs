/*
 * Handles "preview" by adding a download task, with true as its last argument, to the main form's
 * download task form. As in ModifyModule, either id or type alone is enough. The task is added on
 * the UI thread.
 */
using AntdUI;
using DrabeNex.DccApp.Core;
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccShare;
using System.Collections.Specialized;
using System.Net;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Modules
{
    public class PreviewModule : BaseModule, IModule
    {
        private UIRequestHandler _requestHandler;

        public PreviewModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
            _requestHandler = requestHandler;
        }

        public string Code => "preview";
        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            //反序列化参数
            NameValueCollection kvs = GetKeyValues(new string[] { "id", "type", "name", "fileName" }, context, args);
            string id = kvs.Get("id") ?? "";
            string type = kvs.Get("type") ?? "";
            if (string.IsNullOrWhiteSpace(id) && string.IsNullOrWhiteSpace(type))
            {
                return AjaxResult.Error("缺少必要的Id或Type", 500);
            }

            _requestHandler.ProcessRequest(() =>
            {
                // If the main form or its task form is null, the null-conditional calls skip the
                // task silently, and the request still reports success.
                AppInitializer.MainForm?.DownloadTaskFrm?.AddDownloadTask(id, type, kvs, true);
            });
            return AjaxResult.Success();
        }
    }
}

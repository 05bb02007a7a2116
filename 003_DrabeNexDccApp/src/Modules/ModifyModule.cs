/*
 * Queues a download task in the task form passed at construction, passing false as its last
 * argument where the preview handler passes true. Execute validates the parameters and adds the
 * task on the main form's thread through ProcessRequest. It then reports success.
 */
using AntdUI;
using DrabeNex.DccApp.Core;
using DrabeNex.DccApp.Views.Tools;
using DrabeNex.DccShare;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Modules
{
    public class ModifyModule : BaseModule, IModule
    {
        private ToolStripProgressBar _processBar;
        CancellationTokenSource taskTokenSource;
        OpenFileTaskFrm _downloadTaskFrm;
        private UIRequestHandler _requestHandler;
        public ModifyModule(UIRequestHandler requestHandler, ToolStripProgressBar bar, OpenFileTaskFrm downloadTaskFrm) : base(requestHandler)
        {
            _processBar = bar;
            _requestHandler = requestHandler;
            taskTokenSource = new CancellationTokenSource();
            _downloadTaskFrm = downloadTaskFrm;
        }

        public string Code => "modify";
        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            //反序列化参数
            NameValueCollection kvs = GetKeyValues(new string[] { "id", "type", "name", "fileName" }, context, args);
            string id = kvs.Get("id") ?? "";
            string type = kvs.Get("type") ?? "";
            // The request is rejected only when both id and type are blank; either one alone
            // passes.
            if (string.IsNullOrWhiteSpace(id) && string.IsNullOrWhiteSpace(type))
            {
                return AjaxResult.Error("缺少必要的Id或Type", 500);
            }

            _requestHandler.ProcessRequest(() =>
                {
                    _downloadTaskFrm.AddDownloadTask(id, type, kvs, false);
                }
            );

            return AjaxResult.Success();
        }
    }
}

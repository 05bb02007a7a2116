/*
 * Handles "export" (param id): asks where to save the server file and downloads it there
 * (FileCheckDownload {id, down:true}).
 */
using System.Collections.Specialized;
using System.Net;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class ExportModule : FileExportModuleBase, IModule
    {
        public ExportModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "export";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new[] { "id" }, context, args);
            var id = kvs.Get("id");
            if (string.IsNullOrWhiteSpace(id)) return AjaxResult.Error("缺少文件ID", 500);
            var path = AskSavePath(ServerFileName(id, acs), "导出文件");
            if (path == null) return AjaxResult.Error("已取消导出", 400);
            return Download(acs, "FileCheckDownload", new { id, down = true }, path);
        }
    }
}

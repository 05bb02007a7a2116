/*
 * Handles "batchexport" (param ids, comma separated, files of one project): asks where to save the
 * zip the service builds (the files plus a list in Excel; WorkProjectFileCheckExport {ids}).
 */
using System.Collections.Specialized;
using System.Net;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class BatchExportModule : FileExportModuleBase, IModule
    {
        public BatchExportModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "batchexport";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new[] { "ids", "id" }, context, args);
            var ids = kvs.Get("ids");
            if (string.IsNullOrWhiteSpace(ids)) ids = kvs.Get("id");
            if (string.IsNullOrWhiteSpace(ids)) return AjaxResult.Error("缺少文件ID", 500);
            var path = AskSavePath($"文件导出{DateTime.Now:yyyyMMddHHmmss}.zip", "批量导出文件");
            if (path == null) return AjaxResult.Error("已取消导出", 400);
            return Download(acs, "WorkProjectFileCheckExport", new { ids, down = true }, path);
        }
    }
}

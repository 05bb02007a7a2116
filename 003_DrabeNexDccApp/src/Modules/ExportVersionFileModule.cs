/*
 * Handles "exportversionfile" (params id, versionId, version): asks where to save one recorded
 * version of a file and downloads it (WorkProjectFileCheckVersionFile {id, versionId, down:true}).
 */
using System.Collections.Specialized;
using System.Net;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class ExportVersionFileModule : FileExportModuleBase, IModule
    {
        public ExportVersionFileModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "exportversionfile";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new[] { "id", "versionId", "version" }, context, args);
            var id = kvs.Get("id");
            var versionId = kvs.Get("versionId");
            if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(versionId)) return AjaxResult.Error("缺少文件ID或版本ID", 500);
            var version = kvs.Get("version");
            var path = AskSavePath(ServerFileName(id, acs, string.IsNullOrWhiteSpace(version) ? "" : "_V" + version), "导出版本文件");
            if (path == null) return AjaxResult.Error("已取消导出", 400);
            return Download(acs, "WorkProjectFileCheckVersionFile", new { id, versionId, down = true }, path);
        }
    }
}

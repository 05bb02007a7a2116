/*
 * Handles "exportEncrypt" (param id): asks where to save the file's encrypted copy and downloads it
 * (WorkProjectFileCheckEncryptFile {id, down:true}; the service encrypts with the file's key).
 */
using System.Collections.Specialized;
using System.Net;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Modules
{
    public class ExportEncryptModule : FileExportModuleBase, IModule
    {
        public ExportEncryptModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
        }

        public string Code => "exportEncrypt";

        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new[] { "id" }, context, args);
            var id = kvs.Get("id");
            if (string.IsNullOrWhiteSpace(id)) return AjaxResult.Error("缺少文件ID", 500);
            var path = AskSavePath(ServerFileName(id, acs, "_加密"), "导出加密文件");
            if (path == null) return AjaxResult.Error("已取消导出", 400);
            return Download(acs, "WorkProjectFileCheckEncryptFile", new { id, down = true }, path);
        }
    }
}

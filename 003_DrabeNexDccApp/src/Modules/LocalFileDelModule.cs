/*
 * Handles "localDel" by deleting the local folder of a file the server does not know, found by
 * matching the requested id against file metadata under the selected catalog's mapped folder. The
 * work runs through ProcessRequest on the main form's thread and finishes before the success
 * result is returned, whatever happened inside.
 */
using AntdUI;
using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
using DrabeNex.DccCore;
using DrabeNex.DccShare;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Modules
{
    public class LocalFileDelModule : BaseModule, IModule
    {
        private UIRequestHandler _requestHandler;

        public LocalFileDelModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
            _requestHandler = requestHandler;
        }

        public string Code => "localDel";
        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            NameValueCollection kvs = GetKeyValues(new string[] { "id" }, context, args);
            string id = kvs.Get("id") ?? "";
            // Invoke waits for the lambda, and its early returns still lead to the success result
            // below.
            _requestHandler.ProcessRequest(() =>
            {
                //先检查服务器是否有
                var serverFile = GetProjectFileInfo<WorkProjectFileServerInfo>(id, SELBETROEnviroment.AccessToken);
                // A file counts as local-only, and may be deleted, only when the server returns
                // nothing or a result without an ID; a file the server knows is left untouched.
                if (serverFile == null || string.IsNullOrEmpty(serverFile.Result.ID))
                {

                    if (!string.IsNullOrEmpty(TemporaryData.Instance.SelectedMap.ProjectFileCatalog.ID))
                    {
                        var hostMapping = WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.MainConfig.RFServerUri);
                        if (hostMapping == null)
                        {
                            return;
                        }
                        // The catalog ID was already checked above, so Template_File is the part
                        // that may be blank here.
                        string templateFile = TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.Template_File ?? "";
                        string catPath = Path.GetFullPath(Path.Combine(RenderLocalPath(hostMapping, templateFile)));
                        if (Directory.Exists(catPath))
                        {
                            var directorys = Directory.GetDirectories(catPath);
                            // Each direct subfolder of the catalog folder is one file folder, and
                            // a match deletes it recursively, metadata included.
                            foreach (var directory in directorys)
                            {
                                var files = Directory.GetFiles(directory);
                                foreach (var file in files)
                                {
                                    FileInfo fileInfo = new FileInfo(file);
                                    WorkFileMetadataManager.GetCustomProperty(fileInfo, "IsNew");
                                    var item = WorkFileMetadataManager.GetCustomProperty(fileInfo);
                                    if (item != null && item.ID == id)
                                    {
                                        Directory.Delete(directory, true);
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }
            });
            return AjaxResult.Success();
        }
    }
}

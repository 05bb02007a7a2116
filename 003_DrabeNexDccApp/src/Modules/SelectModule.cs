/*
 * Stores the page's current choice in the shared TemporaryData selection that the list and delete
 * handlers later read. Type 1 selects a catalog, clearing the selection first unless the request
 * belongs to the selected page, then loads the catalog and its project from the server. Type 2
 * selects files from a comma-separated id list, looking each up on the server and, failing that,
 * in the local catalog folder by metadata ID. Everything runs on the main form's thread, and the
 * request reports success regardless of what was found.
 */
using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
using DrabeNex.DccCore;
using DrabeNex.DccShare;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace DrabeNex.DccApp.Modules
{
    public class SelectModule : BaseModule, IModule
    {
        private UIRequestHandler _requestHandler;

        public SelectModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
            _requestHandler = requestHandler;
        }

        public string Code => "select";
        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            // Every value defaults to an empty string, so the comparisons and Split below never
            // see null.
            NameValueCollection kvs = GetKeyValues(new string[] { "pageId", "assignPageId", "id", "type" }, context, args);
            string id = kvs.Get("id") ?? "";
            string type = kvs.Get("type") ?? "";
            string pageId = kvs.Get("pageId") ?? "";
            string assignPageId = kvs.Get("assignPageId") ?? "";
            _requestHandler.ProcessRequest(() =>
            {
                // Type 0 and unknown types leave the selection unchanged.
                switch (type)
                {
                    case "0":
                        {

                            break;
                        }
                    case "1":
                        {
                            // type is already "1" here, so this effectively guards only a blank
                            // id.
                            if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(type))
                            {
                                return;
                            }

                            // The selection resets only when neither pageId nor assignPageId
                            // equals the stored PageId: with stored "A", pageId "B" and
                            // assignPageId "A", it is kept.
                            if (TemporaryData.Instance.SelectedMap.PageId != pageId && assignPageId != TemporaryData.Instance.SelectedMap.PageId)
                            {
                                TemporaryData.Instance.SelectedMap.Reset();
                            }
                            // A failed lookup stores an empty catalog instead of null, so later
                            // reads of ProjectFileCatalog get an object.
                            TemporaryData.Instance.SelectedMap.ProjectFileCatalog = GetProjectFileCatetory<WorkProjectFileCatalog>(id, SELBETROEnviroment.AccessToken)?.Data ?? new WorkProjectFileCatalog();
                            if (!string.IsNullOrEmpty(TemporaryData.Instance.SelectedMap.ProjectFileCatalog.ProjectID))
                            {
                                // The project is fetched only when the catalog names one;
                                // otherwise the earlier or reset project info stays.
                                TemporaryData.Instance.SelectedMap.ProjectInfo = GetProjectInfo<WorkProjectInfo>(TemporaryData.Instance.SelectedMap.ProjectFileCatalog.ProjectID, SELBETROEnviroment.AccessToken)?.Data ?? new WorkProjectInfo();

                            }
                            break;
                        }
                    case "2":
                        {
                            // Split on an empty id yields one empty entry, but the blank check
                            // below returns before any lookup.
                            string[] ids = id.Split(',');
                            if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(type))
                            {
                                // A blank id clears the file selection, which deselects
                                // everything.
                                TemporaryData.Instance.SelectedMap.Files = new System.Collections.Generic.List<WorkProjectFileServerInfo>();
                                return;
                            }
                            // The list is replaced rather than appended to, so each type-2 request
                            // describes the whole current selection.
                            TemporaryData.Instance.SelectedMap.Files = new System.Collections.Generic.List<WorkProjectFileServerInfo>();
                            // storage sets the local file name on each file the server returns.
                            Core.WorkDirectoryMonitor.LocalProjectFileStorage storage = new Core.WorkDirectoryMonitor.LocalProjectFileStorage(_requestHandler);
                            foreach (var fileId in ids)
                            {
                                var resp = GetProjectFileInfo<WorkProjectFileServerInfo>(fileId, SELBETROEnviroment.AccessToken);
                                // A response counts as found only when its Result carries an ID.
                                if (resp != null && !string.IsNullOrEmpty(resp.Result.ID))
                                {
                                    resp.Result.LocalFileName = storage.GetLocalFileName(resp.Result);
                                    TemporaryData.Instance.SelectedMap.Files.Add(resp.Result);
                                    // Project and catalog are taken from a found file only while
                                    // still empty, so with files from two projects the first
                                    // file's project and catalog win.
                                    if (string.IsNullOrEmpty(TemporaryData.Instance.SelectedMap.ProjectInfo.ID))
                                    {
                                        var projectInfo = GetProjectInfo<WorkProjectInfo>(resp.Result.ProjectID, SELBETROEnviroment.AccessToken)?.Data;
                                        if (projectInfo != null && !string.IsNullOrEmpty(projectInfo.ID))
                                        {
                                            TemporaryData.Instance.SelectedMap.ProjectInfo = projectInfo;
                                        }
                                    }
                                    if (string.IsNullOrEmpty(TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ID))
                                    {
                                        var catInfo = GetProjectFileCatetory<WorkProjectFileCatalog>(resp.Result.CatID, SELBETROEnviroment.AccessToken)?.Data;
                                        if (catInfo != null && !string.IsNullOrEmpty(catInfo.ID))
                                        {
                                            TemporaryData.Instance.SelectedMap.ProjectFileCatalog = catInfo;
                                        }

                                    }
                                }
                                else
                                {
                                    // Ids the server lacks are searched locally only when a
                                    // catalog is selected, which may be the one just set from an
                                    // earlier id in the same list.
                                    if (!string.IsNullOrEmpty(TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ID))
                                    {
                                        //查询本地是否有新文件
                                        var hostMapping = WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.MainConfig.RFServerUri);
                                        if (hostMapping == null)
                                        {
                                            // This returns from the whole lambda, so the remaining
                                            // ids in the list are not processed.
                                            return;
                                        }
                                        string templateFile = TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.Template_File ?? "";
                                        string catPath = Path.GetFullPath(Path.Combine(RenderLocalPath(hostMapping, templateFile)));
                                        if (Directory.Exists(catPath))
                                        {
                                            var directorys = Directory.GetDirectories(catPath);
                                            foreach (var directory in directorys)
                                            {
                                                var files = Directory.GetFiles(directory);
                                                foreach (var file in files)
                                                {
                                                    FileInfo fileInfo = new FileInfo(file);
                                                    WorkFileMetadataManager.GetCustomProperty(fileInfo, "IsNew");
                                                    WorkProjectFileServerInfo item = WorkFileMetadataManager.GetCustomProperty(fileInfo);
                                                    // Every local file whose metadata ID matches is
                                                    // added, so a match found in several folders appears
                                                    // several times.
                                                    if (item != null && item.ID == fileId)
                                                    {
                                                        TemporaryData.Instance.SelectedMap.Files.Add(item);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                            break;
                        }
                    default: break;
                }
            });
            return AjaxResult.Success();
        }
    }
}

/*
 * Answers the "listlocalfiles" request by scanning the local folder mapped to the selected project
 * file catalog and returning one row per file found. Execute resolves the host mapping for the
 * configured server and renders the catalog's Template_File into an absolute local path. It then
 * hands that path to getAllDirectoryAndFiles, which looks only at direct subfolders. A subfolder
 * holding a ".metadata" child is treated as a file folder, and each of its files is read with its
 * metadata and local state; other subfolders become child entries that Execute never returns.
 * FileToDynamic shapes each file into the row the page reads.
 */
using AntdUI;
using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
using DrabeNex.DccCore;
using DrabeNex.DccShare;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace DrabeNex.DccApp.Modules
{
    public class ListLocalFilesModule : BaseModule, IModule
    {
        private UIRequestHandler _requestHandler;

        public ListLocalFilesModule(UIRequestHandler requestHandler) : base(requestHandler)
        {
            _requestHandler = requestHandler;
        }

        public string Code => "listlocalfiles";
        public AjaxResult Execute(AccessToken acs, HttpListenerContext context, AppClickEventHandler handler, params string[] args)
        {
            //反序列化参数
            NameValueCollection kvs = GetKeyValues(new string[] { "id" }, context, args);
            // A missing id becomes an empty string, so the check below rejects absent and blank
            // values alike; past this check the listing depends only on the selected catalog.
            string id = kvs.Get("id") ?? "";
            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("缺少必要的Id或Type", 500);
            }

            // Without a mapping for the configured server there is no local root to render the
            // catalog path against.
            var hostMapping = WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.MainConfig.RFServerUri);
            if (hostMapping == null)
            {
                // The message box blocks this request until the user dismisses it; a plain error
                // result follows.
                MessageBox.Show("请先选择服务器", "温馨提醒");
                return AjaxResult.Error();
            }

            BaseModule baseModule = new BaseModule(_requestHandler);
            // The catalog comes from the shared selection that the select request fills for type
            // 1; with no catalog ID the request ends in an error.
            if (!string.IsNullOrEmpty(TemporaryData.Instance.SelectedMap.ProjectFileCatalog.ID))
            {
                // Path.Combine with one argument returns it unchanged, so rootPath is the stored
                // Template_File.
                string rootPath = Path.Combine(TemporaryData.Instance.SelectedMap.ProjectFileCatalog.Template_File);
                string localPath = baseModule.RenderLocalPath(hostMapping, rootPath);
                string absPath = Path.GetFullPath(localPath);
                WorkProjectFileDirectory dir = getAllDirectoryAndFiles(hostMapping, baseModule, absPath);
                List<object> list = new List<object>();
                // Only the files are returned; the child directory entries collected alongside
                // them are dropped here.
                foreach (var item in dir.Files)
                {
                    var dto = FileToDynamic(item.Key, item.Value);
                    list.Add(dto);
                }
                return AjaxResult.Success(list);
            }
            return AjaxResult.Error();
        }

        /// <summary>
        /// Builds a one-level snapshot of path: a missing directory yields an empty result carrying
        /// only its name, with the selected catalog as parent, and deeper levels are never visited.
        /// </summary>
        private WorkProjectFileDirectory getAllDirectoryAndFiles(WorkDirectoryMapping hostMapping, BaseModule module, string path)
        {
            DirectoryInfo root = new DirectoryInfo(path);
            WorkProjectFileDirectory dir = new WorkProjectFileDirectory { Name = root.Name, ParentID = TemporaryData.Instance.SelectedMap.ProjectFileCatalog.ID, IsVersion = 1 };
            if (!Directory.Exists(path))
            {
                return dir;
            }

            foreach (var directory in Directory.GetDirectories(path))
            {
                if (string.IsNullOrEmpty(directory))
                {
                    continue;
                }

                //文版号的文件
                if (isFileMapDirectory(directory))
                {
                    var files = Directory.GetFiles(directory);
                    foreach (var file in files)
                    {
                        FileInfo fileInfo = new FileInfo(file);
                        // Directory.GetFiles is not recursive, so only the file folder's own files
                        // are recorded, never those inside its .metadata child.
                        WorkProjectFileServerInfo item = WorkFileMetadataManager.GetCustomProperty(fileInfo);
                        var state = WorkFileMetadataManager.GetFileLocalState(fileInfo);
                        dir.Files.Add(item, state);
                    }
                }
                else
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(directory);
                    WorkProjectFileDirectory child = new WorkProjectFileDirectory() { Name = dirInfo.Name, ParentID = TemporaryData.Instance.SelectedMap.ProjectFileCatalog.ID, IsVersion = 1 };
                    dir.Directorys.Add(child);
                }
            }

            return dir;
        }

        /// <summary>
        /// Only immediate children are checked, case-insensitively, so "x/.Metadata" qualifies but
        /// "x/a/.metadata" does not.
        /// </summary>
        private bool isFileMapDirectory(string dir)
        {
            var dirs = Directory.GetDirectories(dir);
            foreach (var item in dirs)
            {
                DirectoryInfo fileInfo = new DirectoryInfo(item);
                if (fileInfo.Name.ToLowerInvariant() == ".metadata")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// StatusMsg is always the fixed new-file label and canCheck is always true, so IsSign
        /// reduces to Status being 1 or 10, and IsSignOut is always true. VersionMessage pads the
        /// minor version to two digits: BigVersion 2 and Version 3 give "2.03".
        /// </summary>
        public dynamic FileToDynamic(WorkProjectFileServerInfo item, LocalState state)
        {
            string StatusStr = "新建";
            bool canCheck = true;
            return new
            {
                Type = 1,
                SerialCode = item.SerialCode,
                ID = item.ID,
                ProjectID = item.ProjectID,
                CatID = item.CatID,
                Name = item.Title,
                BigVersion = item.BigVersion,
                Version = item.Version,
                VersionMessage = $"{item.BigVersion}.{item.Version:D2}",
                AddTime = item.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                AuthType = item.AuthType,
                Status = item.Status,
                StatusMsg = StatusStr,
                Extension = item.Ext,
                ExtensionType = GetExtensionType(1, item.Ext),
                CanAccess = canCheck,
                IsSign = canCheck && (item.Status == 1 || item.Status == 10),
                IsSignOut = canCheck,
                IsSubmit = false,
                LocalState = state,
                IsPublish = false
            };
        }

        /// <summary>
        /// Type 0 is a folder and wins before the extension is looked at; a blank or unlisted
        /// extension gives "weizhi".
        /// </summary>
        public string GetExtensionType(int type, string ext)
        {
            if (type == 0)
            {
                return "wenjianjia";
            }
            if (string.IsNullOrWhiteSpace(ext))
            {
                return "weizhi";
            }
            // Trim removes dots only at the ends, so ".DWG" becomes "dwg" and maps to "cad", while
            // "tar.gz" keeps its inner dot.
            ext = ext.Trim('.').ToLower();
            if (new string[] { "dwg", "dws", "dwt", "dxf" }.Contains(ext))
            {
                return "cad";
            }

            if (new List<string>() { "nwd", "nwf", "nwc", "vue", "stp", "step", }.Contains(ext))
            {
                return "a-3D";
            }

            if (new List<string>() { "jpg", "jpeg", "png", "gif", "bmp", "tif", "tiff", "webp", "svg", "heif", "heic", "raw", }.Contains(ext))
            {
                return "tupian";
            }

            if (new List<string>() { "zip", "rar", "arj", "gz", "z", "tar.gz", "tgz", "7z", "bz2", "tar.bz2", "xz", "lzma", }.Contains(ext))
            {
                return "yasuobao";
            }

            if (ext == "doc" || ext == "docx")
            {
                return "word";
            }

            if (ext == "xls" || ext == "xlsx")
            {
                return "excel";
            }

            if (ext == "pdf")
            {
                return "PDF";
            }

            // Matching is exact after lowercasing, so "pptx" falls through to "weizhi".
            if (ext == "ppt")
            {
                return "PPT";
            }

            if (ext == "txt")
            {
                return "TXT";
            }
            return "weizhi";
        }
    }
}

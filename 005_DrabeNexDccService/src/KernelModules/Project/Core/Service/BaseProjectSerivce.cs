/*
 * Holds helpers shared by project services. BuildUAC clears and rebuilds per-user access caches
 * through UACCacher and UACProvider, using five access stores on the kernel database context.
 * GetExtensionType maps a file extension to a fixed icon key by exact match against hard-coded
 * lists. The FileToDynamic overloads use it to turn a WorkProject_File into an anonymous display
 * object with status text, a formatted version string and action flags. One overload works out
 * edit rights from the catalog manager and the file's permission fields. The other always grants
 * them. CopyDirectory and the list-neighbour helpers stand alone.
 */
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.KernelModules.Project.Core.Service.UACLite;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess;

namespace DrabeNex.DccService.KernelModules.Project.Core.Service
{
    public class BaseProjectSerivce : BaseService
    {
        public BaseProjectSerivce(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory) { }



        /// <summary>
        /// 根据项目ID和用户ID 构建UAC缓存
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="userIds"></param>
        public void BuildUAC(string projectId = "", params string[] userIds)
        {
            // All five stores share one context and are reused for every user built below.
            var fileSettingStore = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
            var projectStore = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
            var userStore = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
            var fileStore = new Project.Core.DBAccess.WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            var fileCatStore = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);

            // The project's cache entries are removed before the rebuild, so stale entries don't
            // survive. With an empty projectId nothing is removed.
            if (!string.IsNullOrWhiteSpace(projectId))
            {
                //只清除相关项目的
                UACCacher.Instance.RemoveUACByProjectID(projectId);
            }

            // Each userIds entry may hold several comma-separated ids. For example, "u1,u2" builds
            // a provider for u1 and then for u2.
            foreach (var uids in userIds)
            {
                var uuids = uids.Split(',');
                if (uuids.Length == 0)
                {
                    continue;
                }
                foreach (var uid in uuids)
                {
                    // A fresh provider is built for each user. The project list holds only
                    // projectId when one is given, and is empty otherwise.
                    var tp = new UACProvider(UACCacher.Instance, fileSettingStore, projectStore, userStore, fileStore, fileCatStore, uid, !string.IsNullOrEmpty(projectId) ? new string[] { projectId } : Array.Empty<string>());
                    tp.Build(5);
                }
            }
        }

        /// <summary>
        /// 拷贝目录中的文件
        /// </summary>
        /// <param name="sourceDir"></param>
        /// <param name="destinationDir"></param>
        public static void CopyDirectory(string sourceDir, string destinationDir)
        {
            // A missing source directory returns quietly, with nothing created.
            if (!Directory.Exists(sourceDir))
            {
                return;
            }

            if (!Directory.Exists(destinationDir))
            {
                Directory.CreateDirectory(destinationDir);
            }

            // Only files directly in sourceDir are copied; subdirectories are not. Existing files
            // at the destination are overwritten, because overwrite is true.
            string[] files = Directory.GetFiles(sourceDir);
            foreach (string file in files)
            {
                string destinationFile = Path.Combine(destinationDir, Path.GetFileName(file));
                File.Copy(file, destinationFile, true);
            }
        }

        /// <summary>
        /// 定位目标元素中的下一个元素
        /// </summary>
        /// <param name="list"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public int GetNextElement(List<int> list, int target)
        {
            // IndexOf finds the first occurrence of target. For [1, 3, 5] and target 3, the index
            // is 1 and the result is 5.
            int index = list.IndexOf(target);
            return list[index + 1];
        }

        /// <summary>
        /// 定位目标元素中的上一个元素
        /// </summary>
        /// <param name="list"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public int GetPrevElement(List<int> list, int target)
        {
            // For [1, 3, 5] and target 3, the index is 1 and the result is 1, the element before
            // it.
            int index = list.IndexOf(target);
            return list[index - 1];
        }

        public string GetExtensionType(int type, string ext)
        {
            // Type 0 returns the folder key whatever ext holds. Both FileToDynamic overloads pass
            // 1, so they always reach the extension checks.
            if (type == 0)
            {
                return "wenjianjia";
            }
            if (string.IsNullOrWhiteSpace(ext))
            {
                return "weizhi";
            }
            // Leading and trailing dots are trimmed and the text is lower-cased before matching.
            // For example, ".DWG" becomes "dwg" and maps to "cad".
            ext = ext.Trim('.').ToLower();

            if (new string[] { "dwg", "dws", "dwt", "dxf" }.Contains(ext))
            {
                return "cad";
            }
            if (new List<string> { "nwd", "nwf", "nwc", "vue", "stp", "step" }.Contains(ext))
            {
                return "a-3D";
            }
            if (new List<string> { "jpg", "jpeg", "png", "gif", "bmp", "tif", "tiff", "webp", "svg", "heif", "heic", "raw" }.Contains(ext))
            {
                return "tupian";
            }
            if (new List<string> { "zip", "rar", "arj", "gz", "z", "tar.gz", "tgz", "7z", "bz2", "tar.bz2", "xz", "lzma" }.Contains(ext))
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
            if (ext == "ppt" || ext == "pptx")
            {
                return "PPT";
            }
            if (ext == "txt")
            {
                return "TXT";
            }
            // An extension not found in any list above falls back to the same key as a blank
            // extension.
            return "weizhi";
        }

        /// <summary>
        /// 文件转动态对象
        /// </summary>
        /// <param name="item"></param>
        /// <param name="currentCatalog"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public object FileToDynamic(WorkProject_File item, TreeNode currentCatalog, string userId)
        {
            // Any AuthType other than 1 gets the second label.
            var authTypeDesp = item.AuthType == 1 ? "我方" : "客户";
            // 状态
            var statusDesp = "未知";
            if (item.Status == 1)//草稿
            {
                statusDesp = "编辑中";
            }
            else if (item.Status == 2)//待审
            {
                statusDesp = "审核中";
            }
            else if (item.Status == 3)//待批
            {
                statusDesp = "批准中";
            }
            else if (item.Status == 10)//已通过
            {
                // Status 10 is split into two labels by IsPublish. Statuses not handled above keep
                // the default label.
                statusDesp = item.IsPublish ? "已发布" : "待发布";
            }
            var canEdit = false;
            // The catalog manager can always edit. Otherwise, when both permission fields are
            // blank, the catalog's CanAccess decides. When either field is set, edit rights depend
            // on EditPermissions containing userId.
            if (currentCatalog.Manager == userId)
            {
                canEdit = true;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(item.ViewPermissions) && string.IsNullOrWhiteSpace(item.EditPermissions))
                {
                    canEdit = currentCatalog.Permissions.CanAccess;
                }
                else
                {
                    canEdit = UACHelper.HasUser(item.EditPermissions, userId);
                }
            }
            return new
            {
                Type = 1,
                item.SerialCode,
                item.ID,
                item.ProjectID,
                item.CatID,
                Name = item.Title,
                item.BigVersion,
                item.Version,
                VersionMessage = $"{item.BigVersion}.{item.Version:D2}",
                item.AddName,
                AddTime = item.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                UpdateTime = item.UpdateTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? "",
                item.AuthType,
                AuthTypeMsg = authTypeDesp,
                item.Status,
                StatusMsg = statusDesp,
                Extension = item.Ext,
                ExtensionType = GetExtensionType(1, item.Ext),
                CanAccess = canEdit,
                IsSign = canEdit && (item.Status == 1 || (item.Status == 10 && item.IsPublish)),
                IsSignOut = canEdit,
                IsSubmit = canEdit && item.Status == 1,
                IsPublish = canEdit && !item.IsPublish && item.Status == 10
            };
        }

        /// <summary>
        /// 文件转动态对象
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public object FileToDynamic(WorkProject_File item)
        {
            var authTypeDesp = item.AuthType == 1 ? "我方" : "客户";
            // 状态
            var statusDesp = "未知";
            if (item.Status == 1)//草稿
            {
                statusDesp = "编辑中";
            }
            else if (item.Status == 2)//待审
            {
                statusDesp = "审核中";
            }
            else if (item.Status == 3)//待批
            {
                statusDesp = "批准中";
            }
            else if (item.Status == 10)//已通过
            {
                statusDesp = item.IsPublish ? "已发布" : "待发布";
            }
            // Edit rights are always granted here, so each action flag depends only on the file's
            // status.
            var canEdit = true;
            return new
            {
                Type = 1,
                item.SerialCode,
                item.ID,
                item.ProjectID,
                item.CatID,
                Name = item.Title,
                item.BigVersion,
                item.Version,
                VersionMessage = $"{item.BigVersion}.{item.Version:D2}",
                item.AddName,
                AddTime = item.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                UpdateTime = item.UpdateTime?.ToString("yyyy-MM-dd HH:mm:ss") ?? "",
                item.AuthType,
                AuthTypeMsg = authTypeDesp,
                item.Status,
                StatusMsg = statusDesp,
                Extension = item.Ext,
                ExtensionType = GetExtensionType(1, item.Ext),
                CanAccess = canEdit,
                IsSign = canEdit && (item.Status == 1 || (item.Status == 10)),
                IsSignOut = canEdit,
                IsSubmit = canEdit && item.Status == 1,
                IsPublish = canEdit && !item.IsPublish && item.Status == 10
            };
        }



    }
}

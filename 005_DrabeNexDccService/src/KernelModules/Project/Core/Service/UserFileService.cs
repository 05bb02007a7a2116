/*
 * Keeps each user's private folder tree under MyStorages below the application base directory. It
 * creates the tree with four fixed subfolders, lists one subfolder's files a page at a time,
 * deletes a file, and checks a file for download. Every public method rebuilds the user's root
 * from AppContext.BaseDirectory and userId, joins the caller's folder and file names onto it, and
 * passes each joined path through IsWithin before touching the disk. Each method catches any
 * exception and returns it as an AjaxResult error, so callers never see a throw.
 */
using System.IO;
using Microsoft.AspNetCore.Http;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.KernelModules.Project.Admin.Models;

namespace DrabeNex.DccService.KernelModules.Project.Core.Service
{
    /// <summary>
    /// 用户相关文件操作
    /// </summary>
    public class UserFileService
    {
        //初始化用户目录
        public static AjaxResult InitUserCatagory(string userId)
        {
            try
            {
                string catalogPath = Path.Combine(AppContext.BaseDirectory, "MyStorages", userId); //用户存放目录
                if (!Directory.Exists(catalogPath)) Directory.CreateDirectory(catalogPath);

                // The same four subfolder names are used on every call, and existing folders are
                // left alone. A second call therefore changes nothing and still returns this name
                // list as its data.
                List<string> entitiyTypes =  new List<string>() { "esign", "data", "snaps", "list" };
                //创建子目录
                foreach (string t in entitiyTypes)
                {
                    string tmp = Path.Combine(catalogPath, t);
                    if (!Directory.Exists(tmp)) Directory.CreateDirectory(tmp);
                }
                return AjaxResult.Success(entitiyTypes, "操作成功");
            }
            catch (Exception ex)
            {
                return AjaxResult.Error($"我的目录初始化失败:{ex.Message}");
            }
        }

        /// <summary>
        /// 获取用户文件
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="userId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static AjaxResult GetUserFile(int? pageIndex, int? pageSize, string userId, string name)
        {
            try
            {
                CommonIndexModel pager = new CommonIndexModel(pageIndex, pageSize);

                string catalogPath = Path.Combine(AppContext.BaseDirectory, "MyStorages", userId); //用户存放目录
                if (!Directory.Exists(catalogPath)) return AjaxResult.Error($"目录文件获取失败:未找到当前目录");


                // Path.Combine returns name unchanged when it is rooted, and name may contain '..'
                // segments, so the next check resolves the result and refuses anything outside the
                // user's root. An empty name or '.' resolves to the root itself, which is allowed
                // and lists the root's own files.
                string finalPath = Path.Combine(catalogPath, name);
                if (!IsWithin(catalogPath, finalPath)) return AjaxResult.Error($"目录文件获取失败:未找到当前目录");
                if (!Directory.Exists(finalPath)) return AjaxResult.Error($"目录文件获取失败:未找到当前目录");

                List<FileInfo> fileInfos = new List<FileInfo>();
                string[] files = Directory.GetFiles(finalPath);
                foreach (var t in files)
                {
                    fileInfos.Add(new FileInfo(t));
                }

                // Files are sorted newest first by creation time, then one page is cut out. With
                // PageIndex 2 and PageSize 10 the skip is (2-1)*10 = 10, so files 11 to 20 are
                // returned. A page past the end gives an empty list.
                fileInfos = fileInfos.OrderByDescending(f => f.CreationTime).ToList();

                List<FileInfo> pageFileInfos = fileInfos.Skip((pager.Pager.PageIndex - 1) * pager.Pager.PageSize).Take(pager.Pager.PageSize).ToList();

                //重构返回值
                pager.Results = pageFileInfos.Select(t => new { Name = t.Name, CreationTime = t.CreationTime.ToString("yyyy-MM-dd HH:mm:ss"), LastWriteTime = t.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss") }).ToList<object>();
                return AjaxResult.Success(pager, "操作成功");
            }
            catch (Exception ex)
            {
                return AjaxResult.Error($"目录文件获取失败:{ex.Message}");
            }
        }

        /// <summary>
        /// 删除用户目录下的文件
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="name"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static AjaxResult DeleteUserFiles(string userId, string name, string fileName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fileName)) return AjaxResult.Error($"请选择要删除的文件");

                string userPath = Path.Combine(AppContext.BaseDirectory, "MyStorages", userId);
                string catalogPath = Path.Combine(userPath, name); //用户存放目录
                // A folder outside the root, a missing folder and a missing file all report
                // success with an 'already deleted' message. The call therefore behaves the same
                // whether the file never existed or was removed earlier.
                if (!IsWithin(userPath, catalogPath)) return AjaxResult.Success("当前文件已删除");
                if (!Directory.Exists(catalogPath)) return AjaxResult.Success("当前文件已删除"); ;


                string FilePath = Path.Combine(catalogPath, fileName);
                // fileName is checked again against the resolved folder, so a name with '..' or an
                // absolute path cannot reach a file in another folder or in another user's root.
                if (!IsWithin(catalogPath, FilePath)) return AjaxResult.Success("当前文件已删除");
                if (!System.IO.File.Exists(FilePath)) return AjaxResult.Success("当前文件已删除");
                System.IO.File.Delete(FilePath);

                return AjaxResult.Success("操作成功");
            }
            catch (Exception ex)
            {
                return AjaxResult.Error($"操作失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 下载用户文件
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="name"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static AjaxResult DownloadUserFiles(string userId, string name, string fileName,bool down)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fileName)) return AjaxResult.Error($"请选择要下载的文件");

                string userPath = Path.Combine(AppContext.BaseDirectory, "MyStorages", userId);
                string catalogPath = Path.Combine(userPath, name); //用户存放目录
                if (!IsWithin(userPath, catalogPath)) return AjaxResult.Error("未找到当前文件");
                if (!Directory.Exists(catalogPath)) return AjaxResult.Error("未找到当前文件");

                string FilePath = Path.Combine(catalogPath, fileName);
                if (!IsWithin(catalogPath, FilePath)) return AjaxResult.Error("未找到当前文件");
                if (!System.IO.File.Exists(FilePath)) return AjaxResult.Error("未找到当前文件");

                // With down false the call only confirms that the file exists and returns an empty
                // Success, while the not-found results return an error. With down
                // true the model carries the full resolved path and the caller's fileName as
                // given.
                if (down)
                {
                    return AjaxResult.Success(new DownloadInfoModel() { FilePath = FilePath, FileName = fileName });
                }


                return AjaxResult.Success();
            }
            catch (Exception ex)
            {
                return AjaxResult.Error($"文件下载失败: {ex.Message}");
            }
        }

        //判断路径是否位于指定目录内
        private static bool IsWithin(string basePath, string path)
        {
            // Both paths are made absolute, with '.' and '..' resolved, and trailing separators
            // are stripped before comparing. The prefix test appends a separator so that root
            // /x/u1 does not accept /x/u10/file. The comparison is ordinal, so letter case must
            // match exactly.
            string root = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return full == root || full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        }
    }
}

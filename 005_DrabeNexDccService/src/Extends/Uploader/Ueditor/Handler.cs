/*
 * Base of the editor's upload actions: holds the hosting environment and the request, and turns a
 * Process call into the object the controller writes back as JSON. The helpers resolve the web
 * root (wwwroot under the content root when the host has none), map a relative path into it while
 * refusing anything that leaves it, and give the editor's text for an UploadState.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace DrabeNex.DccService.Extends.Uploader.Ueditor
{
    public abstract class Handler
    {
        protected IWebHostEnvironment Env { get; }
        protected HttpContext Context { get; }

        protected Handler(IWebHostEnvironment env, HttpContext context)
        {
            Env = env;
            Context = context;
        }

        public abstract object Process(string uploadFileName, byte[]? uploadFileBytes);

        protected string WebRoot
        {
            get
            {
                var root = Env.WebRootPath;
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Env.ContentRootPath, "wwwroot");
                    Directory.CreateDirectory(root);
                }
                return Path.GetFullPath(root);
            }
        }

        /// <summary>
        /// 相对于网站根目录的路径转为物理路径，越出根目录时返回 null
        /// </summary>
        protected string? MapPath(string relativePath)
        {
            var root = WebRoot.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(Path.Combine(root, relativePath.Replace('\\', '/').TrimStart('/')));
            return full.StartsWith(root, StringComparison.Ordinal) ? full : null;
        }

        /// <summary>
        /// 物理路径转为网站地址（以 / 开头）
        /// </summary>
        protected string ToUrl(string physicalPath)
        {
            return "/" + Path.GetRelativePath(WebRoot, physicalPath).Replace('\\', '/');
        }

        /// <summary>
        /// 按 pathFormat 生成文件并写入，成功时返回其物理路径
        /// </summary>
        protected UploadState Save(string pathFormat, string originalFileName, string extension, byte[] bytes, out string savedPath)
        {
            savedPath = "";
            var path = MapPath(PathFormatter.Format(pathFormat, originalFileName) + extension);
            if (path == null)
                return UploadState.FileAccessError;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                File.WriteAllBytes(path, bytes);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                return UploadState.FileAccessError;
            }
            savedPath = path;
            return UploadState.Success;
        }

        protected static string StateText(UploadState state)
        {
            return state switch
            {
                UploadState.Success => "SUCCESS",
                UploadState.SizeLimitExceed => "文件大小超出服务器限制",
                UploadState.TypeNotAllow => "不允许的文件格式",
                UploadState.FileAccessError => "文件访问出错，请检查写入权限",
                UploadState.NetworkError => "网络错误",
                _ => "未知错误"
            };
        }
    }
}

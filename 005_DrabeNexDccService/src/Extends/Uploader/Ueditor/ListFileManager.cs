/*
 * Lists the files under one web-root folder (searched recursively) whose extension is allowed,
 * newest first, for the editor's online image and file managers. The request's start and size
 * query values pick the page; the result gives the state, each file's url, start, size and total.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace DrabeNex.DccService.Extends.Uploader.Ueditor
{
    public class ListFileManager : Handler
    {
        private const int DefaultSize = 20;
        private readonly string _listPath;
        private readonly string[] _allowExtensions;

        public ListFileManager(IWebHostEnvironment env, HttpContext context, string listPath, string[] allowExtensions) : base(env, context)
        {
            _listPath = listPath ?? "";
            _allowExtensions = allowExtensions ?? Array.Empty<string>();
        }

        public override object Process(string uploadFileName, byte[]? uploadFileBytes)
        {
            var query = Context.Request.Query;
            var start = int.TryParse(query["start"], out var s) && s > 0 ? s : 0;
            var size = int.TryParse(query["size"], out var z) && z > 0 ? z : DefaultSize;

            var folder = MapPath(_listPath);
            if (folder == null)
                return new { state = StateText(UploadState.FileAccessError), start, size, total = 0 };

            string[] files;
            try
            {
                files = Directory.Exists(folder)
                    ? Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
                        .Where(f => _allowExtensions.Contains(Path.GetExtension(f), StringComparer.OrdinalIgnoreCase))
                        .OrderByDescending(File.GetLastWriteTimeUtc)
                        .ToArray()
                    : Array.Empty<string>();
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                return new { state = StateText(UploadState.FileAccessError), start, size, total = 0 };
            }

            var list = files.Skip(start).Take(size).Select(f => new { url = ToUrl(f) }).ToArray();
            return new { state = StateText(UploadState.Success), list, start, size, total = files.Length };
        }
    }
}

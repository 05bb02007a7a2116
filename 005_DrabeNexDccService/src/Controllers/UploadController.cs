/*
 * Receives file uploads and answers in JSON. Index is a UEditor-style entry point: a query action
 * picks a handler that gets the posted file's name and bytes. Two image endpoints save into the
 * web root; _UploadAndCropImage can also cut the saved image. _UploadMy writes into a per-user
 * folder. The resumable flow runs GetMaxChunk, then UploadChunk for each piece, then MergeChunk,
 * all in the directory from GetUploadDic. The methods here that write files themselves first check
 * paths built from request input with IsInsideDirectory.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Extends;
using DrabeNex.DccService.Extends.Uploader.Ueditor;
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Kernel.CSharpCore;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DrabeNex.DccService.Controllers
{
    /// <summary>
    /// 文件上传
    /// </summary> 
    public class UploadController : BaseController
    {
        /// <summary>
        /// Passed to every UEditor handler, and its WebRootPath is the base for the two image
        /// endpoints.
        /// </summary>
        private readonly IWebHostEnvironment _hostingEnvironment;
        public UploadController(IWebHostEnvironment hostingEnvironment)
        {
            this._hostingEnvironment = hostingEnvironment;
        }

        /// <summary>
        /// UEditor编辑器通用上传类
        /// </summary>
        /// <param name="action"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public async Task<IActionResult> Index([FromQuery] string action, IFormFile file)
        {
            var context = HttpContext;
            var uploadFileName = file?.FileName ?? "";
            byte[]? uploadFileBytes = null;

            // Each known action gets its own handler and settings read from Config; a missing or
            // unknown action falls through to NotSupportedHandler.
            Handler action2;
            switch (action)
            {
                case "config":
                    action2 = new ConfigHandler(_hostingEnvironment, context);
                    break;
                case "uploadimage":
                    action2 = new UploadHandler(_hostingEnvironment, context, new UploadConfig
                    {
                        AllowExtensions = Config.GetStringList("imageAllowFiles"),
                        PathFormat = Config.GetString("imagePathFormat"),
                        SizeLimit = Config.GetInt("imageMaxSize"),
                        UploadFieldName = Config.GetString("imageFieldName")
                    });
                    break;
                // Scrawl uploads fix the allowed extension to .png and set the Base64 options,
                // with the fixed name scrawl.png.
                case "uploadscrawl":
                    action2 = new UploadHandler(_hostingEnvironment, context, new UploadConfig
                    {
                        AllowExtensions = new string[1] { ".png" },
                        PathFormat = Config.GetString("scrawlPathFormat"),
                        SizeLimit = Config.GetInt("scrawlMaxSize"),
                        UploadFieldName = Config.GetString("scrawlFieldName"),
                        Base64 = true,
                        Base64Filename = "scrawl.png"
                    });
                    break;
                case "uploadvideo":
                    action2 = new UploadHandler(_hostingEnvironment, context, new UploadConfig
                    {
                        AllowExtensions = Config.GetStringList("videoAllowFiles"),
                        PathFormat = Config.GetString("videoPathFormat"),
                        SizeLimit = Config.GetInt("videoMaxSize"),
                        UploadFieldName = Config.GetString("videoFieldName")
                    });
                    break;
                case "uploadfile":
                    action2 = new UploadHandler(_hostingEnvironment, context, new UploadConfig
                    {
                        AllowExtensions = Config.GetStringList("fileAllowFiles"),
                        PathFormat = Config.GetString("filePathFormat"),
                        SizeLimit = Config.GetInt("fileMaxSize"),
                        UploadFieldName = Config.GetString("fileFieldName")
                    });
                    break;
                case "listimage":
                    action2 = new ListFileManager(_hostingEnvironment, context, Config.GetString("imageManagerListPath"), Config.GetStringList("imageManagerAllowFiles"));
                    break;
                case "listfile":
                    action2 = new ListFileManager(_hostingEnvironment, context, Config.GetString("fileManagerListPath"), Config.GetStringList("fileManagerAllowFiles"));
                    break;
                case "catchimage":
                    action2 = new CrawlerHandler(_hostingEnvironment, context);
                    break;
                default:
                    action2 = new NotSupportedHandler(_hostingEnvironment, context);
                    break;
            }

            // When nothing is posted, as for the config and list actions, the handler gets an
            // empty file name and null bytes; otherwise the whole file is buffered in memory.
            if (file != null)
            {
                uploadFileBytes = new byte[file.Length];
                using (var ms = new MemoryStream())
                {
                    await file.CopyToAsync(ms);
                    uploadFileBytes = ms.ToArray();
                }
            }

            // Process returns a dynamic value; an UploadHandler result is serialized and parsed
            // back into a plain object before it is returned.
            dynamic value = action2.Process(uploadFileName, uploadFileBytes);
            if (action2 is UploadHandler)
            {
                value = JsonHelper.ToObject<object>(JsonHelper.ToJson(value));
            }
            // With no callback query value, the JSON text is sent as raw content; with one, the
            // value goes through Json().
            if (string.IsNullOrWhiteSpace(this.HttpContext.Request.Query["callback"].ToString()))
            {
                return Content(JsonHelper.ToJson(value));
            }
            return Json(value);



        }

        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="file"></param>
        /// <param name="subPath"></param>
        /// <param name="isrename">重命名文件</param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public async Task<ActionResult> _UploadImage(IFormFile file, string subPath = "", int isrename = 0)
        {
            //用的是<form enctype="multipart/form-data">传来的
            //文件字段
            if (file == null)
            {
                // A missing file field gets error code 102 in the same jsonrpc-style envelope the
                // path check uses.
                return Json(new
                {
                    jsonrpc = 2.0,
                    error = new
                    {
                        code = 102,
                        message = "文件上传失败,缺少文件"
                    },
                    id = "id"
                });
            }

            #region 源文件保存地址

            // The base folder is the configured upload directory, or "UploadFile" (no leading
            // slash) when that is empty.
            string materialPath = OSRuntime.SysInfo.IO.UploadBaseDir;
            if (string.IsNullOrEmpty(materialPath))
            {
                materialPath = "UploadFile";
            }

            char splitChar = '/';
            string? imagePathFormat = Config.GetString("imagePathFormat");
            // A format starting with '/' overrides the base with its first segment, e.g.
            // "/upload/image/{yyyy}" splits into "", "upload", "image", … so materialPath becomes
            // "upload".
            if (!string.IsNullOrEmpty(imagePathFormat) && imagePathFormat.StartsWith(splitChar))
            {
                materialPath = imagePathFormat.Split(splitChar)[1];
            }

            // The root is taken before subPath is added, so the subPath check below has a fixed
            // folder to compare against.
            string materialRootPhysicalPath = Path.Combine(_hostingEnvironment.WebRootPath, materialPath);

            if (!string.IsNullOrEmpty(subPath))
            {
                materialPath = $"{materialPath}{splitChar}{subPath}";
            }

            string materialPhysicalPath = Path.Combine(_hostingEnvironment.WebRootPath, materialPath);

            string guid = Guid.NewGuid().ToString("N");

            // isrename 0 stores a fresh 32-hex-digit GUID plus the original extension; any other
            // value keeps the client's file name as sent.
            string filePathName = isrename == 0 ? guid + Path.GetExtension(file.FileName) : file.FileName;
            string saveFile = Path.Combine(materialPhysicalPath, filePathName);
            // The subPath check runs only when subPath is set, because IsInsideDirectory returns
            // false for a path equal to the base. The second check catches a client file name that
            // would leave the folder.
            if ((!string.IsNullOrEmpty(subPath) && !IsInsideDirectory(materialRootPhysicalPath, materialPhysicalPath))
                || !IsInsideDirectory(materialPhysicalPath, saveFile))
            {
                return Json(new
                {
                    jsonrpc = 2.0,
                    error = new
                    {
                        code = 102,
                        message = "文件上传失败,路径无效"
                    },
                    id = "id"
                });
            }

            if (!Directory.Exists(materialPhysicalPath))
            {
                Directory.CreateDirectory(materialPhysicalPath);
            }
            // A write failure returns code 150 with the exception message; the directory created
            // above stays in place.
            try
            {
                using (var stream = new FileStream(saveFile, FileMode.Create))
                {
                    await file.CopyToAsync(stream);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    jsonrpc = "2.0",
                    error = new
                    {
                        code = 150,
                        message = "操作失败：" + ex.Message
                    }
                });
            }
            #endregion
            // With subPath "avatars", fileRelativePath becomes "/upload/avatars/<name>", while
            // filePath holds the full physical path on the server.
            return Json(new
            {
                jsonrpc = "2.0",
                filePath = saveFile, //物理保存地址
                fileRelativePath = $"{splitChar}{materialPath}{splitChar}{filePathName}",//返回地址路径
                fileName = filePathName,//文件名
            });
        }

        /// <summary>
        /// 上传并裁剪图片
        /// </summary>
        /// <param name="avatar_file"></param>
        /// <param name="avatar_data"></param>
        /// <param name="subPath"></param>
        /// <param name="isrename">重命名文件</param>
        /// <returns></returns>

        [Authorize(Policy = "RequireAdminRole")]
        public async Task<ActionResult> _UploadAndCropImage(IFormFile avatar_file, string avatar_data, string subPath = "", int isrename = 0)
        {
            #region 目标文件保存地址

            // This fallback keeps a leading slash, unlike _UploadImage, because materialPath is
            // also returned to the client as a URL-style path.
            string materialPath = OSRuntime.SysInfo.IO.UploadBaseDir;
            if (string.IsNullOrEmpty(materialPath))
            {
                materialPath = "/UploadFile";
            }

            string? imagePathFormat = Config.GetString("imagePathFormat");
            if (!string.IsNullOrEmpty(imagePathFormat) && imagePathFormat.StartsWith("/"))
            {
                // Same override as _UploadImage, but the leading slash is kept: "/upload/image/…"
                // gives "/upload".
                materialPath = "/" + imagePathFormat.Split('/')[1];
            }
            // The leading '/' is trimmed because Path.Combine drops WebRootPath when its second
            // argument is rooted.
            string materialPhysicalPath = Path.Combine(_hostingEnvironment.WebRootPath, materialPath.TrimStart('/'));

            // materialTempPath is the slash-separated relative path returned in the result;
            // materialTempPhysicalPath is where files are written.
            string materialTempPath = materialPath;
            if (!string.IsNullOrEmpty(subPath))
            {
                materialTempPath = materialPath + "/" + subPath;
            }
            string materialTempPhysicalPath = Path.Combine(_hostingEnvironment.WebRootPath, materialTempPath.TrimStart('/'));
            // Checked only when subPath is set, since an equal path does not count as inside.
            if (!string.IsNullOrEmpty(subPath) && !IsInsideDirectory(materialPhysicalPath, materialTempPhysicalPath))
            {
                return Json(new
                {
                    state = 501,
                    message = "文件上传失败,路径无效",
                    result = ""
                });
            }
            if (!Directory.Exists(materialTempPhysicalPath))
            {
                Directory.CreateDirectory(materialTempPhysicalPath);
            }

            if (avatar_file == null)
            {
                return Json(new
                {
                    state = 501,
                    message = "文件上传失败,缺少文件",
                    result = ""
                }); ;
            }

            string guid = Guid.NewGuid().ToString("N");
            // The upload is first saved under a random name ending "_src" with no extension; the
            // crop is written to filePathName beside it.
            string srcGuid = Guid.NewGuid().ToString("N") + "_src";
            string filePathName = isrename == 0 ? guid + Path.GetExtension(avatar_file.FileName) : avatar_file.FileName;

            try
            {
                string saveSourceFile = Path.Combine(materialTempPhysicalPath, srcGuid);
                string saveTargetFile = Path.Combine(materialTempPhysicalPath, filePathName);
                // Only the target path is checked, since the source name is built solely from a
                // GUID.
                if (!IsInsideDirectory(materialTempPhysicalPath, saveTargetFile))
                {
                    return Json(new
                    {
                        state = 501,
                        message = "文件上传失败,路径无效",
                        result = ""
                    });
                }

                using (var stream = new FileStream(saveSourceFile, FileMode.Create))
                {
                    await avatar_file.CopyToAsync(stream);
                }
                // Cropping runs only when avatar_data is present and describes a positive width
                // and height.
                if (!string.IsNullOrEmpty(avatar_data))
                {
                    var model = JsonHelper.ToObject<CropBox>(avatar_data);
                    // x and y are turned into strings and parsed back to double, then truncated to
                    // int, e.g. x 12.7 gives a left of 12. Width and height are truncated
                    // directly, so a height of 0.5 becomes 0 and skips the crop.
                    var x = model.x.ToString();
                    var y = model.y.ToString();
                    var height = (int)model.height;
                    var width = (int)model.width;
                    var rotate = model.rotate;

                    if (double.TryParse(x, out double left) && double.TryParse(y, out double top) && height > 0 && width > 0)
                    {
                        // The source image is cut at (left, top) with the given width and height,
                        // and the result is saved to saveTargetFile.
                        ImageUtility.CutImage(saveSourceFile, (int)left, (int)top, width, height, saveTargetFile);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while saving, parsing or cropping returns state 500 with the
                // exception message.
                return Json(new
                {
                    state = 500,
                    message = "操作失败：" + ex.Message,
                    result = ""
                });
            }
            #endregion
            // result is the relative path, e.g. "/UploadFile/avatars/<guid>.jpg" when subPath is
            // "avatars".
            return Json(new
            {
                state = 200,
                result = materialTempPath + "/" + filePathName,
                fileName = filePathName,//文件名
                message = "上传成功"
            });
        }


        /// <summary>
        /// 自定义上传文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public ActionResult _UploadMy(IFormFile file, string name)
        {
            // Any exception in the steps below becomes an error result with code 500 and the
            // exception message.
            try
            {
                // 获取用户ID
                var userId = CurUser.ID;

                // CurUser comes from BaseController; an empty ID is rejected before anything
                // touches the disk.
                if (string.IsNullOrWhiteSpace(userId))
                {
                    return Json(AjaxResult.Error("当前用户标识获取失败", 500));
                }

                if (file == null || file.Length == 0)
                {
                    return Json(AjaxResult.Error("请选择要上传的文件", 500));
                }

                // 文件大小限制5MB
                long fileSizeLimit = 5242880;
                // The limit is 5 × 1024 × 1024 bytes.
                if (file.Length > fileSizeLimit)
                {
                    return Json(AjaxResult.Error("文件大小不能超过5MB", 500));
                }

                // 文件支持类型校验
                var fileExts = "jpg|png|gif|bmp|mp4|avi|mov|doc|docx|pdf|zip|rar|esign".Split('|').Select(t => "." + t).ToArray();
                // The extension is lowercased, so "PHOTO.JPG" passes as ".jpg"; a name without an
                // extension gives "" and is rejected.
                var fileExt = Path.GetExtension(file.FileName).ToLowerInvariant();
                if (!fileExts.Contains(fileExt))
                {
                    return Json(AjaxResult.Error("不支持的文件类型", 500));
                }

                // 获取用户文件目录
                string userPath = Path.Combine(AppContext.BaseDirectory, "MyStorages", userId);
                string path = Path.Combine(userPath, name ?? "");
                string saveFile = Path.Combine(path, file.FileName);
                // A name that resolves to userPath or outside it is rejected; with no name, only
                // the file name check applies.
                if ((!string.IsNullOrEmpty(name) && !IsInsideDirectory(userPath, path)) || !IsInsideDirectory(path, saveFile))
                {
                    return Json(AjaxResult.Error("文件路径无效", 500));
                }
                // 判断文件夹是否存在
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // 遍历判断文件夹内是否已含同名文件
                string[] files = Directory.GetFiles(path);
                // Duplicates are found by exact, case-sensitive name comparison, so
                // FileMode.Create below does not overwrite an existing name.
                foreach (var filedic in files)
                {
                    var fileinfo = new FileInfo(filedic);
                    if (fileinfo.Name == file.FileName)
                    {
                        return Json(AjaxResult.Error($"文件夹内已有同名文件", 500));
                    }
                }

                // 保存文件
                using (FileStream stream = new FileStream(saveFile, FileMode.Create))
                {
                    file.CopyTo(stream);
                }

                return Json(AjaxResult.Success("操作成功"));
            }
            catch (Exception ex)
            {
                return Json(AjaxResult.Error("操作失败: " + ex.Message, 500));
            }
        }

        #region 大文件上传

        /// <summary>
        /// 检查分片
        /// </summary>
        /// <param name="md5"></param>
        /// <param name="ext"></param>
        /// <returns></returns>
        [HttpPost]
        public IActionResult GetMaxChunk(string md5, string ext)
        {
            try
            {
                // Missing input is not treated as an error; the reply just reports zero chunks.
                if (string.IsNullOrWhiteSpace(md5) || string.IsNullOrWhiteSpace(ext))
                {
                    return Json(AjaxResult.Success(data: 0));
                }

                int maxChunk = 0;
                string filePath = "";

                string dir = GetUploadDic();
                // The finished file is named md5 plus "." plus ext, and the chunks of an
                // unfinished upload live in chunk/<md5>.
                string file = md5 + "." + ext;
                string path = Path.Combine(dir, file);
                string md5dir = Path.Combine(dir, "chunk", md5);
                // Input that leaves the upload directory is answered like an empty upload rather
                // than with an error.
                if (!IsInsideDirectory(dir, path) || !IsInsideDirectory(Path.Combine(dir, "chunk"), md5dir))
                {
                    return Json(AjaxResult.Success(data: 0));
                }
                // If the whole file already exists, int.MaxValue means nothing is left to send,
                // and its path is returned.
                if (System.IO.File.Exists(path))
                {
                    maxChunk = int.MaxValue;
                    filePath = path;
                }
                else
                {
                    if (Directory.Exists(md5dir))
                    {
                        // Reports one less than the chunk file count when there is more than one,
                        // e.g. 5 files give 4; 0 or 1 files are reported as they are.
                        maxChunk = Directory.GetFiles(md5dir).Length;

                        if (maxChunk > 1)
                        {
                            maxChunk--;
                        }

                    }
                }

                var result = new
                {
                    chunk = maxChunk,
                    savePath = filePath
                };

                return Json(AjaxResult.Success(result));
            }
            catch (Exception)
            {
                var result = new
                {
                    chunk = 0,
                    savePath = ""
                };
                return Json(AjaxResult.Success(result));
            }

        }

        /// <summary>
        /// 上传大文件
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> UploadChunk(IFormCollection form)
        {
            try
            {
                if (form == null || form.Files == null || form.Files.Count == 0)
                {
                    return Json(AjaxResult.Error("参数错误：文件列表为空", 500));
                }

                // The part must be posted under the form field name "file".
                var formFile = form.Files.GetFile("file");
                if (formFile == null || formFile.Length == 0)
                {
                    return Json(AjaxResult.Error("参数错误：找不到file名称的文件", 500));
                }

                string id = form["id"];
                if (string.IsNullOrWhiteSpace(id))
                {
                    return Json(AjaxResult.Error("参数错误：缺少Id", 500));
                }

                // The checksum is read from a field named after id, e.g. id "abc" reads field
                // "abcmd5".
                string md5 = form[id + "md5"];
                if (string.IsNullOrWhiteSpace(md5))
                {
                    return Json(AjaxResult.Error("参数错误：缺少文件校验码", 500));
                }

                // A missing chunk value means the whole file arrives in one request.
                string chunk = form["chunk"];//分块

                string fileSuffix = Path.GetExtension(formFile.FileName);
                string dir = GetUploadDic();

                bool ischunk = false;
                string filesuffix = "";
                string filePath = "";


                // A single-piece upload is written straight to the upload directory as md5 plus
                // the original extension, replacing any existing file.
                if (string.IsNullOrWhiteSpace(chunk))
                {
                    filePath = Path.Combine(dir, md5 + fileSuffix);
                    if (!IsInsideDirectory(dir, filePath))
                    {
                        return Json(AjaxResult.Error("参数错误：文件路径无效", 500));
                    }
                    using (var stream = new FileStream(filePath, FileMode.Create))
                    {
                        await formFile.CopyToAsync(stream);
                    }
                    ischunk = false;
                    filesuffix = fileSuffix;
                    filePath = filePath;
                }
                else
                {
                    // Each chunk is stored in chunk/<md5> under a file named by the chunk value;
                    // MergeChunk orders files by that name as an integer.
                    string md5Dir = Path.Combine(dir, "chunk", md5);
                    filePath = Path.Combine(md5Dir, chunk);
                    if (!IsInsideDirectory(Path.Combine(dir, "chunk"), md5Dir) || !IsInsideDirectory(md5Dir, filePath))
                    {
                        return Json(AjaxResult.Error("参数错误：文件路径无效", 500));
                    }

                    // The md5 folder is created on the first chunk; later chunks with the same
                    // value overwrite the earlier file.
                    if (!Directory.Exists(md5Dir))
                    {
                        Directory.CreateDirectory(md5Dir);
                    }

                    using (var stream = new FileStream(filePath, FileMode.Create))
                    {
                        await formFile.CopyToAsync(stream);
                    }
                    ischunk = true;
                    filesuffix = fileSuffix;
                    filePath = filePath;

                }

                // The reply tells the client whether the part was a chunk, the extension and where
                // it was stored.
                var result = new
                {
                    chunked = ischunk,
                    ext = filesuffix,
                    savePath = filePath,
                };

                return Json(AjaxResult.Success(result));
            }
            catch (Exception ex)
            {
                return Json(AjaxResult.Error("上传异常：" + ex.Message, 500));
            }
        }

        /// <summary>
        /// 合并分片
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="ext"></param>
        /// <returns></returns>
        [HttpPost]
        public IActionResult MergeChunk(string guid, string ext)
        {
            try
            {
                string filePath = "";

                string dir = GetUploadDic();

                // guid is the md5 used in UploadChunk. ext is appended without adding a dot,
                // unlike GetMaxChunk, so it should already start with one, e.g. ".mp4".
                string md5Dir = Path.Combine(dir, "chunk", guid);
                string file = Path.Combine(dir, guid + ext);
                if (!IsInsideDirectory(Path.Combine(dir, "chunk"), md5Dir) || !IsInsideDirectory(dir, file))
                {
                    return Json(AjaxResult.Error("文件合并失败", 500));
                }
                if (Directory.Exists(md5Dir))
                {
                    // Chunks are sorted as integers so "10" comes after "2"; names that are not
                    // numbers go last.
                    string[] chunks = Directory.GetFiles(md5Dir)
                        .OrderBy(p => int.TryParse(Path.GetFileName(p), out int index) ? index : int.MaxValue)
                        .ToArray();
                    //合并文件
                    using (FileStream fsWrite = new FileStream(file, FileMode.Create))
                    {
                        foreach (string part in chunks)
                        {
                            using (FileStream sourceStream = new FileStream(part, FileMode.Open))
                            {
                                sourceStream.CopyTo(fsWrite);
                            }
                        }
                    }

                    // The chunk folder is removed only after every part has been copied and the
                    // output closed.
                    Directory.Delete(md5Dir, true);

                    filePath = file;
                }

                // An empty filePath means no chunk folder was found for guid.
                return Json(string.IsNullOrWhiteSpace(filePath) ? AjaxResult.Error("文件合并失败", 500) : AjaxResult.Success(new { savePath = filePath }));
            }
            catch (Exception ex)
            {
                return Json(AjaxResult.Error("合并异常：" + ex.Message, 500));
            }
        }

        /// <summary>
        /// Reads the "dcc" setting through OSRuntime and creates that directory if needed, on every
        /// call. It is the shared base for all three chunked upload methods.
        /// </summary>
        private string GetUploadDic()
        {
            string dir = OSRuntime.GetEnviParam("dcc");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        /// <summary>
        /// GetFullPath resolves "." and ".." segments before comparing. A trailing separator is
        /// added to the root so "/data/up" does not match "/data/upload". A path equal to the base
        /// does not count as inside, because "/a" does not start with "/a/". The comparison is
        /// ordinal and so case-sensitive.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>The crop box posted as avatar_data.</summary>
        private sealed class CropBox
        {
            /// <summary>
            /// The values are doubles, and _UploadAndCropImage truncates them to whole numbers
            /// before cropping.
            /// </summary>
            public double x { get; set; }
            public double y { get; set; }
            public double height { get; set; }
            public double width { get; set; }
            public double rotate { get; set; }
        }

        #endregion
    }
}

/*
 * Checks URL strings with regular expressions and sorts them for downloading. IsValidUrl is the
 * first check every other method runs. IsFileDownloadUrl adds a blocklist of API-like patterns and
 * a pattern that requires a file extension, while ExtractFileName and GetFileExtension read the
 * last path segment through Uri. ValidateForDownload runs these checks in turn and collects the
 * outcome in a ValidationResult: only format and scheme failures become errors, and everything
 * else becomes a warning. Exceptions from matching or parsing are not thrown; callers get false or
 * null instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace DrabeNex.DccCore.Utility
{
    /// <summary>
    /// URL验证工具类
    /// </summary>
    public class UrlValidator
    {
        /// <summary>
        /// 常用的URL正则表达式模式
        /// </summary>
        private const string UrlPattern = @"^(https?|ftp)://(([a-zA-Z0-9_-]+\.)+[a-zA-Z]{2,6}|localhost|\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3})(:\d+)?(/[a-zA-Z0-9\-\._\?\,\'/\\\+&%\$#\=~]*)?$";
        
        /// <summary>
        /// 文件URL模式
        /// </summary>
        private const string FileUrlPattern = @"^(https?|ftp)://(([a-zA-Z0-9_-]+\.)+[a-zA-Z]{2,6}|localhost|\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3})(:\d+)?(/[^?#]+\.(txt|pdf|docx?|xlsx?|pptx?|zip|rar|7z|tar|gz|bz2|jpg|jpeg|png|gif|bmp|svg|ico|mp3|mp4|avi|mkv|mov|wmv|flv|exe|msi|dll|apk|ipa|deb|rpm|json|xml|csv|html|htm|css|js|iso|img|bin|dat))([?#].*)?$";
        
        /// <summary>
        /// 常见的文件下载类型MIME类型
        /// </summary>
        private static readonly HashSet<string> DownloadableMimeTypes = new HashSet<string>
        {
            "application/octet-stream",
            "application/zip",
            "application/x-rar-compressed",
            "application/x-7z-compressed",
            "application/x-tar",
            "application/gzip",
            "application/x-bzip2",
            "application/pdf",
            "application/msword",
            "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            "application/vnd.ms-excel",
            "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            "application/vnd.ms-powerpoint",
            "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            "image/jpeg",
            "image/png",
            "image/gif",
            "image/bmp",
            "image/svg+xml",
            "audio/mpeg",
            "video/mp4",
            "video/x-msvideo",
            "video/quicktime",
            "text/plain",
            "text/csv",
            "application/json",
            "application/xml"
        };
        
        /// <summary>
        /// 常见的API端点或非下载URL模式
        /// </summary>
        private static readonly HashSet<string> NonDownloadablePatterns = new HashSet<string>
        {
            "/api/",
            "/rest/",
            "/graphql",
            "/soap",
            "/wsdl",
            "/json",
            "/xml",
            @"\.asmx",
            @"\.aspx",
            @"\.php\b",
            @"\.jsp\b",
            @"\.asp\b",
            "/login",
            "/logout",
            "/auth"
        };

        /// <summary>
        /// 验证URL格式是否正确
        /// </summary>
        /// <param name="url">要验证的URL</param>
        /// <returns>URL是否格式正确</returns>
        public static bool IsValidUrl(string url)
        {
            // Null, empty or whitespace-only input is rejected before any regex runs.
            if (string.IsNullOrWhiteSpace(url))
                return false;

            try
            {
                return Regex.IsMatch(url, UrlPattern, RegexOptions.IgnoreCase);
            }
            catch
            {
                // Any exception from the match, such as a regex timeout, is reported as an invalid
                // URL.
                return false;
            }
        }

        /// <summary>
        /// 判断URL是否为文件下载链接
        /// </summary>
        /// <param name="url">要检查的URL</param>
        /// <returns>是否为文件下载链接</returns>
        public static bool IsFileDownloadUrl(string url)
        {
            if (!IsValidUrl(url))
                return false;

            // 首先检查是否是明显不适合下载的URL模式
            try
            {
                foreach (string pattern in NonDownloadablePatterns)
                {
                    if (Regex.IsMatch(url, pattern, RegexOptions.IgnoreCase))
                    {
                        return false;
                    }
                }

                // 检查是否包含常见的文件扩展名
                return Regex.IsMatch(url, FileUrlPattern, RegexOptions.IgnoreCase);
            }
            catch
            {
                // A failed match here also gives false, the same as a URL that is not a download.
                return false;
            }
        }

        /// <summary>
        /// 从URL中提取文件名
        /// </summary>
        /// <param name="url">要提取文件名的URL</param>
        /// <returns>提取的文件名，如果无法提取则返回null</returns>
        public static string ExtractFileName(string url)
        {
            if (!IsValidUrl(url))
                return null;

            try
            {
                var uri = new Uri(url);
                // LocalPath drops the query and fragment and is unescaped, so "report.PDF?x=1"
                // gives "report.PDF" and %20 becomes a space.
                string path = uri.LocalPath;

                if (string.IsNullOrEmpty(path))
                    return null;

                // 从路径中获取文件名
                string fileName = Path.GetFileName(path);

                // 检查是否包含扩展名
                if (!string.IsNullOrEmpty(fileName) && fileName.Contains('.'))
                {
                    return fileName;
                }

                return null;
            }
            catch
            {
                // Errors from constructing the Uri become null, like any other failure.
                return null;
            }
        }

        /// <summary>
        /// 从URL中获取文件扩展名
        /// </summary>
        /// <param name="url">要获取扩展名的URL</param>
        /// <returns>文件扩展名，如果无法确定则返回null</returns>
        public static string GetFileExtension(string url)
        {
            string fileName = ExtractFileName(url);
            if (string.IsNullOrEmpty(fileName))
                return null;

            // The extension keeps its leading dot and is lower-cased, so "report.PDF" gives
            // ".pdf"; a name ending in a dot, such as "archive.", gives an empty string.
            return Path.GetExtension(fileName)?.ToLower();
        }
        
        /// <summary>
        /// 检查URL是否指向可能包含恶意内容的文件
        /// </summary>
        /// <param name="url">要检查的URL</param>
        /// <returns>是否为安全的文件类型（无法确定扩展名时返回false）</returns>
        public static bool IsSafeFileExtension(string url)
        {
            string extension = GetFileExtension(url);
            // With no extension the result is false, so ValidateForDownload also adds its risk
            // warning to URLs that have no extension.
            if (string.IsNullOrEmpty(extension))
                return false;

            // 一些可能包含恶意内容的扩展名
            var potentiallyDangerousExtensions = new HashSet<string>
            {
                ".exe", ".bat", ".cmd", ".ps1", ".sh", ".vbs", ".js", ".jse", 
                ".wsf", ".hta", ".scr", ".pif", ".com", ".jar", ".app", ".dmg",
                ".iso", ".img", ".vb", ".vbe", ".wsc", ".wsh", ".msc", ".msi",
                ".msp", ".mst", ".reg", ".inf", ".lnk", ".url", ".scf"
            };

            // The set uses its default case-sensitive comparison, which is why the extension is
            // lower-cased; ".exe" and ".msi" give false, ".pdf" gives true.
            return !potentiallyDangerousExtensions.Contains(extension.ToLower());
        }

        /// <summary>
        /// 验证URL并返回详细信息
        /// </summary>
        /// <param name="url">要验证的URL</param>
        /// <returns>验证结果详细信息</returns>
        public static ValidationResult ValidateForDownload(string url)
        {
            var result = new ValidationResult();

            // 检查基本URL格式
            if (!IsValidUrl(url))
            {
                result.IsValid = false;
                result.Errors.Add("URL格式不正确");
                // A format error stops validation here, so FileName and FileExtension stay null.
                return result;
            }

            // 检查URL是否使用支持的协议
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) &&
                !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) &&
                !url.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase))
            {
                result.IsValid = false;
                result.Errors.Add("只支持HTTP、HTTPS和FTP协议");
                return result;
            }

            // 警告：URL可能不是直接的文件链接
            if (!IsFileDownloadUrl(url))
            {
                // Warnings never change IsValid, so a URL that fails the download or extension
                // checks is still reported as valid.
                result.Warnings.Add("URL可能不是直接的文件下载链接");
            }

            // 安全检查
            if (!IsSafeFileExtension(url))
            {
                result.Warnings.Add("文件类型可能存在安全风险，请谨慎下载");
            }

            // 尝试从URL提取文件名
            string fileName = ExtractFileName(url);
            if (string.IsNullOrEmpty(fileName))
            {
                result.Warnings.Add("无法从URL中提取文件名，下载时可能需要指定文件名");
            }
            else
            {
                result.FileName = fileName;
                // GetFileExtension parses the URL again; it returns an empty string when the name
                // ends in a dot.
                result.FileExtension = GetFileExtension(url);
            }

            result.IsValid = true;
            return result;
        }
    }

    /// <summary>
    /// URL验证结果类
    /// </summary>
    public class ValidationResult
    {
        /// <summary>
        /// ValidateForDownload sets this to true whenever the format and scheme checks pass,
        /// whatever warnings were added.
        /// </summary>
        public bool IsValid { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
        public List<string> Warnings { get; set; } = new List<string>();
        public string FileName { get; set; }
        public string FileExtension { get; set; }
        
        /// <summary>
        /// 获取格式化的错误和警告消息
        /// </summary>
        /// <returns>格式化的消息字符串</returns>
        public string GetValidationMessage()
        {
            // An invalid result reports only its errors and leaves out the warnings and file name.
            if (!IsValid)
                return $"错误: {string.Join("; ", Errors)}";
            
            var messages = new List<string>();
            if (Warnings.Any())
                messages.Add($"警告: {string.Join("; ", Warnings)}");
            
            if (!string.IsNullOrEmpty(FileName))
                messages.Add($"检测到文件: {FileName}");
                
            // Warnings and the detected file name go on separate lines; if there are neither, the
            // result is an empty string.
            return string.Join(Environment.NewLine, messages);
        }
    }
}

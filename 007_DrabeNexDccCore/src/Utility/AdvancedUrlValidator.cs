/*
 * Checks a download link without fetching its body. It sends a HEAD request through one shared
 * HttpClient and reads the status, Content-Type, Content-Disposition, Content-Length and
 * Accept-Ranges into an HttpValidationResult. Failures of any kind, including timeouts and
 * cancellation, are recorded as error strings on the result rather than thrown. IsDomainBlocked is
 * a separate synchronous check against a fixed host set and private, loopback, link-local and
 * local IPv6 address ranges;
 * ValidateByHttpHeadersAsync consults it only for redirect targets, so callers decide whether to
 * run it first. The validator owns the HttpClient and releases it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeNex.DccCore.Utility
{
    /// <summary>
    /// URL高级验证器
    /// </summary>
    public class AdvancedUrlValidator : IDisposable
    {
        /// <summary>
        /// Created once per validator and reused for every request; it is released only through
        /// Dispose.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly HashSet<string> _blockedDomains;

        public AdvancedUrlValidator()
        {
            // Redirects are followed by hand for up to five hops, each target checked against the
            // block list, so the reported status and headers belong to the final target.
            _httpClient = new HttpClient(new HttpClientHandler
            {
                AllowAutoRedirect = false,
                MaxAutomaticRedirections = 5
            })
            {
                // A request that takes longer than ten seconds is cancelled, and the resulting
                // exception lands in the catch below as a validation error.
                Timeout = TimeSpan.FromSeconds(10)
            };

            // 初始化黑名单
            _blockedDomains = new HashSet<string>
            {
                "malicious-domain.com",
                "evil-site.org"
            };
        }

        /// <summary>
        /// 通过HTTP头部验证URL
        /// </summary>
        public async Task<HttpValidationResult> ValidateByHttpHeadersAsync(string url, CancellationToken cancellationToken = default)
        {
            var result = new HttpValidationResult();

            try
            {
                // 发送HEAD请求获取头部信息
                // ResponseHeadersRead returns as soon as the headers arrive, and the using
                // declarations dispose the request and response on every path.
                using var response = await SendHeadFollowingRedirectsAsync(url, cancellationToken);

                if (!response.IsSuccessStatusCode)
                {
                    result.IsValid = false;
                    // A 404 reply, for example, yields an error containing 404 NotFound, with
                    // IsValid false and no header fields filled.
                    result.Errors.Add($"HTTP错误: {(int)response.StatusCode} {response.StatusCode}");
                    return result;
                }

                // 检查Content-Type
                var contentType = response.Content.Headers.ContentType;
                if (contentType != null)
                {
                    // MediaType excludes parameters, so text/html; charset=utf-8 is compared as
                    // text/html.
                    result.ContentType = contentType.MediaType;
                    result.IsDownloadable = IsDownloadableContentType(contentType.MediaType);

                    // 检查是否为可下载文件
                    if (!result.IsDownloadable)
                    {
                        result.Warnings.Add($"内容类型可能不适合下载: {contentType.MediaType}");
                    }
                }

                // 检查Content-Disposition（用于判断是否为附件）
                var contentDisposition = response.Content.Headers.ContentDisposition;
                if (contentDisposition != null)
                {
                    result.FileName = (contentDisposition.FileNameStar ?? contentDisposition.FileName)?.Trim('"');
                    result.IsAttachment = contentDisposition.DispositionType.Equals("attachment", StringComparison.OrdinalIgnoreCase);

                    if (result.IsAttachment)
                    {
                        // This runs after the Content-Type check, so an attachment served as
                        // text/html still ends up downloadable, while the earlier warning stays in
                        // Warnings.
                        result.IsDownloadable = true; // 明确标记为附件下载
                    }
                }

                // 检查Content-Length
                var contentLength = response.Content.Headers.ContentLength;
                if (contentLength.HasValue)
                {
                    // Stored even when zero or small; only the threshold below adds a warning.
                    result.ContentLength = contentLength.Value;

                    // 检查文件大小（大于2GB的文件给出提示）
                    if (contentLength.Value > 2L * 1024 * 1024 * 1024) // 2GB
                    {
                        // The limit is 2 × 1024³ = 2147483648 bytes, so a 3221225472-byte file is
                        // reported as 3 GB.
                        result.Warnings.Add($"文件较大 ({FormatFileSize(contentLength.Value)})，下载可能需要较长时间");
                    }
                }

                // 检查是否支持断点续传
                result.SupportsResume = response.Headers.AcceptRanges?.Any(r =>
                    r.Equals("bytes", StringComparison.OrdinalIgnoreCase)) == true;

                // 成功验证
                result.IsValid = true;
                // The status code is recorded only on this path; after an HTTP error or an
                // exception it stays null.
                result.HttpStatusCode = response.StatusCode;
            }
            catch (Exception ex)
            {
                // Catches invalid URLs, network errors, the timeout and a cancelled token alike,
                // so callers read IsValid and Errors instead of catching.
                result.IsValid = false;
                result.Errors.Add($"验证失败: {ex.Message}");
            }

            return result;
        }

        /// <summary>
        /// 检查URL是否被阻止（基于黑名单）
        /// </summary>
        public bool IsDomainBlocked(string url)
        {
            try
            {
                // new Uri throws on relative or malformed input, and the catch below then returns
                // true, so an unparsable URL counts as blocked.
                var uri = new Uri(url);
                var host = uri.Host;

                // 检查黑名单
                if (_blockedDomains.Contains(host))
                {
                    // The host must equal a set entry exactly under the default ordinal comparer,
                    // so a subdomain of a listed host does not match.
                    return true;
                }

                // 检查IP地址是否为私有地址
                if (IsPrivateIpAddress(uri.Host))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return true;
            }
        }

        #region 私有方法

        private async Task<HttpResponseMessage> SendHeadFollowingRedirectsAsync(string url, CancellationToken cancellationToken)
        {
            var current = new Uri(url);
            for (var i = 0; ; i++)
            {
                using var request = new HttpRequestMessage(HttpMethod.Head, current);
                var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
                var isRedirect = response.StatusCode is HttpStatusCode.MultipleChoices or HttpStatusCode.MovedPermanently
                    or HttpStatusCode.Found or HttpStatusCode.SeeOther or HttpStatusCode.TemporaryRedirect
                    or (HttpStatusCode)308;
                if (!isRedirect || response.Headers.Location == null || i >= 5)
                    return response;

                var next = new Uri(current, response.Headers.Location);
                if (current.Scheme == Uri.UriSchemeHttps && next.Scheme == Uri.UriSchemeHttp)
                    return response;

                response.Dispose();
                if (IsDomainBlocked(next.AbsoluteUri))
                    throw new HttpRequestException("重定向目标地址被阻止: " + next.Host);
                current = next;
            }
        }

        /// <summary>
        /// 检查是否为私有IP地址
        /// </summary>
        private bool IsPrivateIpAddress(string host)
        {
            // Host names that are not IP literals fail TryParse and return false without any DNS
            // lookup.
            if (IPAddress.TryParse(host.Trim('[', ']'), out var ipAddress))
            {
                if (ipAddress.IsIPv4MappedToIPv6)
                {
                    ipAddress = ipAddress.MapToIPv4();
                }

                if (IPAddress.IsLoopback(ipAddress) || ipAddress.IsIPv6LinkLocal || ipAddress.IsIPv6SiteLocal)
                {
                    return true;
                }

                var bytes = ipAddress.GetAddressBytes();

                if (bytes.Length == 16)
                {
                    return (bytes[0] & 0xfe) == 0xfc; // fc00::/7
                }

                if (bytes[0] == 169 && bytes[1] == 254) // 169.254.0.0/16
                {
                    return true;
                }

                // 检查IPv4私有地址范围
                if (bytes[0] == 10) // 10.0.0.0/8
                {
                    return true;
                }

                if (bytes[0] == 172 && bytes[1] >= 16 && bytes[1] <= 31) // 172.16.0.0/12
                {
                    return true;
                }

                if (bytes[0] == 192 && bytes[1] == 168) // 192.168.0.0/16
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断是否为可下载的内容类型
        /// </summary>
        private bool IsDownloadableContentType(string contentType)
        {
            // 不应该被视为可下载的类型
            var nonDownloadableTypes = new HashSet<string>
            {
                "text/html",
                "application/xhtml+xml",
                "application/x-www-form-urlencoded",
                "multipart/form-data"
            };

            // Lower-casing makes the check case-insensitive, and any type outside this set counts
            // as downloadable.
            return !nonDownloadableTypes.Contains(contentType.ToLower());
        }

        /// <summary>
        /// 格式化文件大小
        /// </summary>
        private string FormatFileSize(long bytes)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            double len = bytes;
            int order = 0;

            // Divides by 1024 until the value drops below 1024 or reaches TB, the last unit. For
            // example, 2684354560 goes to 2621440 KB, then 2560 MB, then 2.5 GB, printed with at
            // most two decimals.
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / 1024;
            }

            return $"{len:0.##} {sizes[order]}";
        }


        #endregion

        public void Dispose()
        {
            // After disposal SendAsync throws ObjectDisposedException, which
            // ValidateByHttpHeadersAsync turns into an error entry.
            _httpClient?.Dispose();
        }
    }

    /// <summary>
    /// HTTP验证结果
    /// </summary>
    public class HttpValidationResult
    {
        public bool IsValid { get; set; }
        public bool IsDownloadable { get; set; }
        public bool IsAttachment { get; set; }
        public bool SupportsResume { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Null when the response had no Content-Length header or when validation stopped before
        /// reading it.
        /// </summary>
        public long? ContentLength { get; set; }
        /// <summary>
        /// Set only for successful responses; it stays null for HTTP errors and exceptions.
        /// </summary>
        public HttpStatusCode? HttpStatusCode { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
        public List<string> Warnings { get; set; } = new List<string>();
        public List<string> Info { get; set; } = new List<string>();
    }
}

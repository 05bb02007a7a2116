/*
 * Checks a download URL before fetching it. ValidateByHttpHeadersAsync sends HEAD requests through
 * SendHeadFollowingRedirectsAsync, then copies the status, content type, disposition, length and
 * Accept-Ranges into an HttpValidationResult. Redirects are followed by hand so that each hop's
 * target passes through IsDomainBlocked. IsDomainBlocked rejects listed hosts, loopback and
 * private or link-local addresses, including DNS names that resolve to them. Every call shares the
 * one HttpClient field, which is released only by Dispose.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;


namespace DrabeNex.DccCore.Utility;

/// <summary>
/// 增强的URL验证器 - 支持HTTP特定检查
/// </summary>
public class AdvancedUrlValidator : IDisposable
{
    /// <summary>
    /// One client serves every HEAD request from this instance.
    /// </summary>
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Hosts are matched as whole strings against Uri.Host, so a subdomain such as
    /// "a.evil-site.org" is not matched by "evil-site.org".
    /// </summary>
    private readonly HashSet<string> _blockedDomains;

    public AdvancedUrlValidator()
    {
        // Automatic redirects are off, so each 3xx response reaches
        // SendHeadFollowingRedirectsAsync, which screens the target before following it.
        _httpClient = new HttpClient(new HttpClientHandler
        {
            AllowAutoRedirect = false,
            MaxAutomaticRedirections = 5
        });
        // The 10-second limit applies to each SendAsync separately, so a chain of six requests can
        // take about a minute.
        _httpClient.Timeout = TimeSpan.FromSeconds(10);

        // 阻止的域名列表（可根据需要扩展）
        _blockedDomains = new HashSet<string>
        {
            "malicious-domain.com",
            "evil-site.org"
        };
    }

    /// <summary>
    /// 通过HTTP头验证URL（性能更好，不下载整个文件）
    /// </summary>
    public async Task<HttpValidationResult> ValidateByHttpHeadersAsync(string url,
        CancellationToken cancellationToken = default)
    {
        // The result starts with IsValid false and empty lists, and every path returns it instead
        // of throwing.
        var result = new HttpValidationResult();

        try
        {
            using var response = await SendHeadFollowingRedirectsAsync(url, cancellationToken);

            // A redirect that was not followed (a sixth hop, no Location, or https to http) ends
            // up here because 3xx is not a success code, giving for example "HTTP错误: 302 Found".
            if (!response.IsSuccessStatusCode)
            {
                result.IsValid = false;
                result.Errors.Add($"HTTP错误: {(int)response.StatusCode} {response.StatusCode}");
                return result;
            }

            // 获取内容类型
            var contentType = response.Content.Headers.ContentType;
            if (contentType != null)
            {
                result.ContentType = contentType.MediaType;
                // A null MediaType becomes an empty string, which is not in the blocked set and so
                // counts as downloadable.
                result.IsDownloadable = IsDownloadableContentType(contentType.MediaType ?? string.Empty);
                if (!result.IsDownloadable)
                {
                    result.Warnings.Add($"内容类型可能不适合下载: {contentType.MediaType}");
                }
            }

            // 获取文件名
            var contentDisposition = response.Content.Headers.ContentDisposition;
            if (contentDisposition != null)
            {
                // The encoded FileNameStar form is preferred over the plain FileName, and
                // surrounding quotes are stripped.
                result.FileName = (contentDisposition.FileNameStar ?? contentDisposition.FileName)?.Trim('"');
                result.IsAttachment = contentDisposition.DispositionType.Equals("attachment",
                    StringComparison.OrdinalIgnoreCase);
                // An attachment disposition overrides the content-type verdict, but any warning
                // added above stays.
                if (result.IsAttachment) result.IsDownloadable = true;
            }

            // 获取内容长度
            if (response.Content.Headers.ContentLength.HasValue)
            {
                result.ContentLength = response.Content.Headers.ContentLength.Value;
                // The 2L keeps the product in long: the threshold is 2147483648 bytes, and
                // 3221225472 bytes produces the text "3 GB".
                if (response.Content.Headers.ContentLength.Value > 2L * 1024 * 1024 * 1024) // 2GB
                    result.Warnings.Add("文件较大 (" + FormatFileSize(result.ContentLength.Value) +
                                        ")，下载可能需要较长时间");
            }

            // 检查是否支持范围请求（用于断点续传）
            var acceptRanges = response.Headers.AcceptRanges;
            // Only a "bytes" entry counts, so "none" or a missing header leaves resume
            // unsupported.
            result.SupportsResume = acceptRanges != null &&
                                    acceptRanges.Any(r => r.Equals("bytes", StringComparison.OrdinalIgnoreCase));

            result.IsValid = true;
            result.HttpStatusCode = response.StatusCode;
        }
        catch (Exception ex)
        {
            result.IsValid = false;
            // Bad URL format, timeouts, cancellation and blocked redirect targets all end here as
            // error text and do not propagate.
            result.Errors.Add("验证失败: " + ex.Message);
        }

        return result;
    }

    /// <summary>
    /// 检查URL域名是否被阻止
    /// </summary>
    public bool IsDomainBlocked(string url)
    {
        // Any exception, such as an unparsable URL or a failed DNS lookup, falls to the catch and
        // counts as blocked.
        try
        {
            var uri = new Uri(url);
            var host = uri.Host;

            // 检查完整域名
            if (_blockedDomains.Contains(host))
                return true;

            // 检查IP地址段
            if (uri.IsLoopback || IsPrivateIpAddress(uri.Host))
                return true; // 阻止内网地址

            // 检查域名解析后的地址
            if (uri.HostNameType == UriHostNameType.Dns &&
                Dns.GetHostAddresses(uri.DnsSafeHost).Any(IsPrivateIpAddress))
                return true;

            return false;
        }
        catch
        {
            return true;
        }
    }

    private async Task<HttpResponseMessage> SendHeadFollowingRedirectsAsync(string url,
        CancellationToken cancellationToken)
    {
        var current = new Uri(url);
        for (var i = 0; ; i++)
        {
            using var request = new HttpRequestMessage(HttpMethod.Head, current);
            var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead,
                cancellationToken);
            // These codes count as redirects: 300, 301, 302, 303, 307 and 308. Other 3xx codes
            // such as 304 are returned as final.
            var isRedirect = response.StatusCode is HttpStatusCode.MultipleChoices or HttpStatusCode.MovedPermanently
                or HttpStatusCode.Found or HttpStatusCode.SeeOther or HttpStatusCode.TemporaryRedirect
                or (HttpStatusCode)308;
            // Because i counts hops, at most five redirects are followed. The sixth response is
            // returned even if it is itself a redirect.
            if (!isRedirect || response.Headers.Location == null || i >= 5)
                return response;

            // Combining with current resolves a relative Location against the URL that was just
            // requested.
            var next = new Uri(current, response.Headers.Location);
            // A downgrade from https to http is not followed. The 3xx response itself is returned.
            if (current.Scheme == Uri.UriSchemeHttps && next.Scheme == Uri.UriSchemeHttp)
                return response;

            // Only the final response goes back to the caller, so intermediate ones are disposed
            // here.
            response.Dispose();
            // The exception is caught by ValidateByHttpHeadersAsync and recorded as an error.
            if (IsDomainBlocked(next.AbsoluteUri))
                throw new HttpRequestException("重定向目标地址被阻止: " + next.Host);
            current = next;
        }
    }

    private bool IsPrivateIpAddress(string host)
    {
        // Host names that are not IP literals return false here. DNS names are checked separately
        // after resolution.
        return IPAddress.TryParse(host.Trim('[', ']'), out var ip) && IsPrivateIpAddress(ip);
    }

    private bool IsPrivateIpAddress(IPAddress ip)
    {
        if (ip.IsIPv4MappedToIPv6) ip = ip.MapToIPv4();

        if (IPAddress.IsLoopback(ip) || ip.Equals(IPAddress.Any) || ip.Equals(IPAddress.IPv6Any))
            return true;

        if (ip.AddressFamily == AddressFamily.InterNetworkV6)
            return ip.IsIPv6LinkLocal || ip.IsIPv6SiteLocal || ip.IsIPv6UniqueLocal;

        if (ip.AddressFamily == AddressFamily.InterNetwork)
        {
            var bytes = ip.GetAddressBytes();

            // 0.0.0.0/8
            if (bytes[0] == 0)
                return true;

            // 169.254.0.0/16
            if (bytes[0] == 169 && bytes[1] == 254)
                return true;

            // 检查私有IP范围
            // 10.0.0.0/8
            if (bytes[0] == 10)
                return true;

            // 172.16.0.0/12
            if (bytes[0] == 172 && bytes[1] >= 16 && bytes[1] <= 31)
                return true;

            // 192.168.0.0/16
            if (bytes[0] == 192 && bytes[1] == 168)
                return true;
        }

        return false;
    }

    private bool IsDownloadableContentType(string contentType)
    {
        // 阻止的内容类型
        var blocked = new HashSet<string>
        {
            "text/html",
            "application/xhtml+xml",
            "application/x-www-form-urlencoded",
            "multipart/form-data"
        };

        // Lowercasing lets "Text/HTML" match the lowercase entries.
        return !blocked.Contains(contentType.ToLower());
    }

    private string FormatFileSize(long bytes)
    {
        string[] sizes = ["B", "KB", "MB", "GB", "TB"];
        double len = bytes;
        var order = 0;
        // For example, 1536 becomes "1.5 KB". The loop stops at TB, so larger sizes print as
        // thousands of TB.
        while (len >= 1024 && order < sizes.Length - 1)
        {
            order++;
            len = len / 1024;
        }

        return $"{len:0.##} {sizes[order]}";
    }

    public void Dispose()
    {
        // The client also disposes the handler passed to its constructor.
        _httpClient?.Dispose();
    }
}

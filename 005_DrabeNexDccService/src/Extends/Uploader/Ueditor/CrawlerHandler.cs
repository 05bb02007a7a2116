/*
 * Fetches the remote images named by the request's source[] values (form or query) so pasted
 * content points at local copies. Each http/https URL is downloaded, kept only when the reply is
 * an image of an allowed extension within catcherMaxSize, and saved following catcherPathFormat.
 * The result is the overall state and, per source, its own state, the source and the local url.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace DrabeNex.DccService.Extends.Uploader.Ueditor
{
    public class CrawlerHandler : Handler
    {
        /// <summary>
        /// One static client serves every crawl request, and its 30-second timeout makes a stalled
        /// download end as TaskCanceledException.
        /// </summary>
        private static readonly HttpClient Client = new() { Timeout = TimeSpan.FromSeconds(30) };

        public CrawlerHandler(IWebHostEnvironment env, HttpContext context) : base(env, context)
        {
        }

        public override object Process(string uploadFileName, byte[]? uploadFileBytes)
        {
            var request = Context.Request;
            // Query values come before form values; a request without form content adds default,
            // empty values, and blank entries are dropped.
            var sources = request.Query["source[]"].Concat(request.HasFormContentType ? request.Form["source[]"] : default)
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => s!)
                .ToArray();
            // With no sources the answer holds only an error state and no list.
            if (sources.Length == 0)
                return new { state = "参数错误：没有指定抓取源" };

            // Sources are fetched one after another; the overall state is success even when every
            // item failed, so callers must read each item's state.
            var list = sources.Select(source =>
            {
                var (state, url) = Fetch(source);
                return new { state, source, url };
            }).ToArray();
            return new { state = StateText(UploadState.Success), list };
        }

        private (string State, string Url) Fetch(string source)
        {
            if (!Uri.TryCreate(source, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                return ("链接不是 http 或 https 链接", "");

            // A missing or unreadable catcherMaxSize gives 0, which turns off both size checks
            // below.
            var maxSize = Config.GetInt("catcherMaxSize");
            byte[] bytes;
            string contentType;
            try
            {
                // ResponseHeadersRead lets the status, type and length checks reject a reply
                // before its body is read.
                using var response = Client.Send(new HttpRequestMessage(HttpMethod.Get, uri), HttpCompletionOption.ResponseHeadersRead);
                if (!response.IsSuccessStatusCode)
                    return ($"远程地址返回 {(int)response.StatusCode}", "");
                contentType = response.Content.Headers.ContentType?.MediaType ?? "";
                if (!contentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                    return ("远程地址的内容不是图片", "");
                // A null ContentLength compares false, so a reply without a length passes here and
                // is limited by the read loop instead.
                if (maxSize > 0 && response.Content.Headers.ContentLength > maxSize)
                    return (StateText(UploadState.SizeLimitExceed), "");

                using var stream = response.Content.ReadAsStream();
                using var buffer = new MemoryStream();
                var chunk = new byte[81920];
                int read;
                // Reading stops as soon as the buffered bytes pass the limit; with a maxSize of
                // 2048, the first read that takes the buffer above 2048 bytes returns
                // SizeLimitExceed.
                while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.Write(chunk, 0, read);
                    if (maxSize > 0 && buffer.Length > maxSize)
                        return (StateText(UploadState.SizeLimitExceed), "");
                }
                bytes = buffer.ToArray();
            }
            catch (Exception ex) when (ex is HttpRequestException or IOException or TaskCanceledException)
            {
                return (StateText(UploadState.NetworkError), "");
            }

            var extension = Path.GetExtension(uri.AbsolutePath).ToLowerInvariant();
            // With no extension in the URL path it comes from the content type: "image/jpeg" gives
            // ".jpg" and "image/png" gives ".png".
            if (string.IsNullOrEmpty(extension))
                extension = "." + contentType.Substring("image/".Length).ToLowerInvariant().Replace("jpeg", "jpg");
            // The extension is matched against catcherAllowFiles ignoring case; an empty or
            // missing list rejects every image.
            if (!Config.GetStringList("catcherAllowFiles").Contains(extension, StringComparer.OrdinalIgnoreCase))
                return (StateText(UploadState.TypeNotAllow), "");

            // The unescaped last path segment is passed to Save along with the catcherPathFormat
            // pattern.
            var original = Path.GetFileName(Uri.UnescapeDataString(uri.AbsolutePath));
            var state = Save(Config.GetString("catcherPathFormat"), original, extension, bytes, out var savedPath);
            // A local url is returned only when Save succeeds; any other state comes with an empty
            // url.
            return state == UploadState.Success ? (StateText(state), ToUrl(savedPath)) : (StateText(state), "");
        }
    }
}

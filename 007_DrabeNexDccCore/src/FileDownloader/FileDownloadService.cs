/*
 * Downloads a URL to a local file while reporting progress, either in full or by resuming a partly
 * downloaded file. Both methods read only the headers first, then copy the body in 8 KB blocks to
 * a FileStream, counting bytes as they go. DownloadFileAsync always overwrites the file and turns
 * every error into a DownloadResult. DownloadWithResumeAsync sends a Range request for the bytes
 * it does not yet have and appends to the file; it returns false on other statuses and lets
 * exceptions reach the caller. Both methods share the one HttpClient, which Dispose releases.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeNex.DccCore.FileDownloader
{
    /// <summary>
    /// 下载进度
    /// </summary>
    public class DownloadProgress
    {
        /// <summary>
        /// 属性
        /// </summary>
        public long BytesReceived { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public long TotalBytes { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public double Percentage { get; set; }
    }
    /// <summary>
    /// 下载结果
    /// </summary>
    public class DownloadResult
    {
        /// <summary>
        /// 属性
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public long FileSize { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public string ErrorMessage { get; set; }
    }
    /// <summary>
    /// 下载服务
    /// </summary>
    public class FileDownloadService : IDisposable
    {
        /// <summary>
        /// Both methods use this client, and Dispose releases it even when it was passed in from
        /// outside.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Guards against disposing the client twice when Dispose is called more than once.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// 构造函数
        /// </summary>
        public FileDownloadService()
        {
            // A download that runs past 30 minutes is cancelled by the client and comes back as a
            // failed result.
            _httpClient = new HttpClient();
            _httpClient.Timeout = TimeSpan.FromMinutes(30); // 设置超时时间
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public FileDownloadService(HttpClient httpClient)
        {
            // An injected client keeps its own timeout settings, but this service still disposes
            // it in Dispose.
            _httpClient = httpClient;
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <param name="progress"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<DownloadResult> DownloadFileAsync(
            string url,
            string filePath,
            IProgress<DownloadProgress> progress = null,
            CancellationToken cancellationToken = default)
        {
            // All failures, including HTTP errors, cancellation and disk errors, are caught below
            // and returned as an unsuccessful result.
            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive, so the body is
                // streamed rather than buffered in memory.
                using var response = await _httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken);

                // 检查响应状态
                response.EnsureSuccessStatusCode();

                // 获取文件总大小
                var totalBytes = response.Content.Headers.ContentLength ?? -1L;

                // 获取响应流
                using var contentStream = await response.Content.ReadAsStreamAsync(cancellationToken);

                // 创建文件流
                using var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None,
                    bufferSize: 8192, useAsync: true);

                // 读取缓冲区
                var buffer = new byte[8192];
                // The count is kept as a long so files over 2 GB are counted correctly.
                var totalReadBytes = 0L;
                int bytesRead;

                // 开始下载
                while ((bytesRead = await contentStream.ReadAsync(buffer, cancellationToken)) > 0)
                {
                    // Only the bytes read in this pass are written, not the whole buffer.
                    await fileStream.WriteAsync(buffer.AsMemory(0, bytesRead), cancellationToken);
                    totalReadBytes += bytesRead;

                    // 报告进度
                    progress?.Report(new DownloadProgress
                    {
                        BytesReceived = totalReadBytes,
                        TotalBytes = totalBytes,
                        Percentage = totalBytes > 0 ? (double)totalReadBytes / totalBytes * 100 : 0
                    });
                }

                // FileSize is the number of bytes actually written, which may differ from the
                // Content-Length header.
                return new DownloadResult
                {
                    Success = true,
                    FilePath = filePath,
                    FileSize = totalReadBytes
                };
            }
            catch (Exception ex)
            {
                // A failure partway through leaves the bytes written so far in the file; nothing
                // here deletes it.
                return new DownloadResult
                {
                    Success = false,
                    ErrorMessage = ex.Message
                };
            }
        }
        /// <summary>
        /// 断点续传下载
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <param name="progress"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<bool> DownloadWithResumeAsync(string url, string filePath, IProgress<double> progress, CancellationToken cancellationToken)
        {
            // Whatever is already on disk is treated as a prefix of the remote file; its contents
            // are not checked.
            var existingLength = 0L;

            // 检查是否已存在部分文件
            if (File.Exists(filePath))
            {
                var fileInfo = new FileInfo(filePath);
                existingLength = fileInfo.Length;
            }

            // The request is built by hand because a Range header cannot be passed to GetAsync.
            using var request = new HttpRequestMessage(HttpMethod.Get, url);

            // 设置断点续传的Range头
            if (existingLength > 0)
            {
                // This asks for the bytes from existingLength to the end: a 500,000-byte file
                // sends Range: bytes=500000-.
                request.Headers.Range = new RangeHeaderValue(existingLength, null);
            }

            // Exceptions from sending, reading or writing are not caught here, so they reach the
            // caller.
            using var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken);

            // Any other status, such as 416 when the file is already complete, returns false
            // without touching the file.
            if (response.StatusCode == System.Net.HttpStatusCode.PartialContent ||
                response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // 服务端不支持续传时返回完整内容，需从头写入
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // A 200 carries the whole file, so the old bytes are discarded and the file is
                    // recreated below.
                    existingLength = 0;
                }

                // Content-Length on a 206 covers only the remaining bytes; a 500,000-byte file
                // plus 1,500,000 remaining gives a total of 2,000,000.
                var totalBytes = existingLength + (response.Content.Headers.ContentLength ?? 0);
                using var stream = await response.Content.ReadAsStreamAsync(cancellationToken);
                // Append keeps the existing prefix; Create truncates the file when starting from
                // zero.
                using var fileStream = new FileStream(filePath,
                    existingLength > 0 ? FileMode.Append : FileMode.Create,
                    FileAccess.Write, FileShare.None, 8192, true);

                var buffer = new byte[8192];
                // Counting starts from the bytes already on disk, so after the first 8192 bytes of
                // the example the progress is 508,192 / 2,000,000 × 100 = 25.4096.
                var totalReadBytes = existingLength;
                int bytesRead;

                while ((bytesRead = await stream.ReadAsync(buffer, cancellationToken)) > 0)
                {
                    await fileStream.WriteAsync(buffer.AsMemory(0, bytesRead), cancellationToken);
                    totalReadBytes += bytesRead;

                    progress?.Report(totalBytes > 0 ? (double)totalReadBytes / totalBytes * 100 : 0);
                }

                // true means the stream ended; the final size is not compared with the expected
                // total.
                return true;
            }

            return false;
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The flag is set only after the client is disposed, so later calls do nothing.
            if (!_disposed)
            {
                _httpClient?.Dispose();
                _disposed = true;
            }
            GC.SuppressFinalize(this);
        }
    }
 
}

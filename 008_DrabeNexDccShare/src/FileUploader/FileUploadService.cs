/*
 * Uploads one local file as a multipart POST with a progress feed, and returns the outcome as an
 * UploadResult instead of throwing. UploadFileWithProgressAsync builds the form, wraps the file in
 * ProgressStreamContent and sends it through the single HttpClient the instance owns. While
 * HttpClient writes the body, ProgressStreamContent copies the file in 80 KB pieces and reports
 * each step. A caller sees Starting, then Uploading from 0%, then Completed, Error or Cancelled on
 * the same IProgress. Every upload on an instance uses the cancellation source that is current
 * when it sends, and CancelUpload swaps that source out.
 */
using MyCode.Model;
using MyCode.SoftSof;
using DrabeNex.DccShare.Utitlity;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;


namespace DrabeNex.DccShare.FileUploader
{
    /// <summary>
    /// CancelUpload cancels the uploads running at that moment and gives the instance a new
    /// cancellation source for later uploads.
    /// </summary>
    public class FileUploadService : IDisposable
    {
        /// <summary>
        /// Shared by all uploads on this instance and disposed with it; the 60-minute timeout
        /// covers each whole request, body included.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// CancelUpload replaces this source rather than resetting it; an upload uses whichever
        /// source is current when it reaches PostAsync.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public FileUploadService()
        {
            _cancellationTokenSource = new CancellationTokenSource();
            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromMinutes(60) // 大文件超时时间
            };
        }

        public void CancelUpload()
        {
            // Swapping first means any upload that reads the field after this point gets a live
            // token, while uploads holding the old token are cancelled.
            var cancelled = _cancellationTokenSource;
            _cancellationTokenSource = new CancellationTokenSource();
            cancelled?.Cancel();
        }

        public async Task<UploadResult> UploadFileWithProgressAsync(string filePath, string uploadUrl,
            IProgress<UploadProgress> progress, AccessToken acs, Dictionary<string, string> formData = null)
        {
            try
            {
                // A missing file returns a failure before any progress is reported, so the caller
                // gets no Starting status.
                if (!System.IO.File.Exists(filePath))
                {
                    return new UploadResult { Success = false, ErrorMessage = "文件不存在" };
                }

                var fileInfo = new System.IO.FileInfo(filePath);
                // ProgressStreamContent reads this stream during PostAsync; the using declarations
                // keep it open until the method returns.
                using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                using var content = new MultipartFormDataContent();

                // 创建带进度的文件内容
                var fileContent = new ProgressStreamContent(fileStream, progress, fileInfo.Length);
                // Only the file part gets this type; form fields keep the text type that
                // StringContent sets by default.
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                // 添加请求头
                content.Headers.Add("uid", acs.UserId);
                // These headers are set on the outer multipart content, so HttpClient sends them
                // with the request's headers, not inside a part.
                content.Headers.Add("jwt", acs.JWTToken);
                // 添加文件
                content.Add(fileContent, "file", fileInfo.Name);

                // 添加表单数据
                if (formData != null)
                {
                    // Each entry becomes a separate text field named by its key and is added after
                    // the file part.
                    foreach (var item in formData)
                    {
                        content.Add(new StringContent(item.Value), item.Key);
                    }
                }

                // 报告上传开始
                progress?.Report(new UploadProgress
                {
                    Status = UploadStatus.Starting,
                    FileName = fileInfo.Name,
                    FileSize = fileInfo.Length
                });

                // 执行上传
                var response = await _httpClient.PostAsync(uploadUrl, content, _cancellationTokenSource.Token);

                // Only a 2xx status counts as Success; any other status takes the else branch,
                // which still keeps the server body in Response.
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadAsStringAsync();
                    progress?.Report(new UploadProgress { Status = UploadStatus.Completed });

                    return new UploadResult
                    {
                        Success = true,
                        Message = "服务端响应成功",
                        Response = result
                    };
                }
                else
                {
                    var errorContent = await response.Content.ReadAsStringAsync();
                    progress?.Report(new UploadProgress { Status = UploadStatus.Error });

                    return new UploadResult
                    {
                        Success = false,
                        ErrorMessage = $"服务器返回错误: {response.StatusCode}",
                        Response = errorContent
                    };
                }
            }
            catch (OperationCanceledException)
            {
                // HttpClient's own timeout surfaces as TaskCanceledException, a subclass of
                // OperationCanceledException, so a request that runs past 60 minutes is reported
                // here as Cancelled, not as Error.
                progress?.Report(new UploadProgress { Status = UploadStatus.Cancelled });
                return new UploadResult { Success = false, ErrorMessage = "上传已取消" };
            }
            catch (Exception ex)
            {
                // Every other exception, such as a network failure or a file that cannot be
                // opened, becomes a failed result carrying the exception message; nothing is
                // rethrown.
                progress?.Report(new UploadProgress { Status = UploadStatus.Error });
                return new UploadResult { Success = false, ErrorMessage = $"上传失败: {ex.Message}" };
            }
        }

        public void Dispose()
        {
            _cancellationTokenSource?.Dispose();
            _httpClient?.Dispose();
        }
    }

    // 带进度的StreamContent
    public class ProgressStreamContent : StreamContent
    {
        /// <summary>
        /// This is the same stream that is passed to the base class; SerializeToStreamAsync reads
        /// it directly instead of using the base copy.
        /// </summary>
        private readonly Stream _stream;
        private readonly IProgress<UploadProgress> _progress;
        /// <summary>
        /// The caller takes this value from FileInfo.Length; it is both the declared length and the
        /// divisor for percentages.
        /// </summary>
        private readonly long _totalBytes;

        public ProgressStreamContent(Stream stream, IProgress<UploadProgress> progress, long totalBytes)
            : base(stream)
        {
            _stream = stream;
            _progress = progress;
            _totalBytes = totalBytes;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, System.Net.TransportContext context)
        {
            // Each read takes at most 81920 bytes, and each chunk read produces one progress
            // report.
            var buffer = new byte[81920]; // 80KB缓冲区
            long totalRead = 0;
            int read;

            // 报告初始进度
            _progress?.Report(new UploadProgress
            {
                Status = UploadStatus.Uploading,
                BytesUploaded = 0,
                TotalBytes = _totalBytes,
                Percentage = 0
            });

            // For an empty file the first read returns 0, so the loop never runs and only the 0%
            // report is sent.
            while ((read = await _stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                await stream.WriteAsync(buffer, 0, read);
                // The percentage uses integer division: after 81920 of 163840 bytes, 8192000 /
                // 163840 = 50; it reaches 100 only once every byte has been written.
                totalRead += read;

                // 更新进度
                var percentage = (int)((totalRead * 100) / _totalBytes);
                _progress?.Report(new UploadProgress
                {
                    Status = UploadStatus.Uploading,
                    BytesUploaded = totalRead,
                    TotalBytes = _totalBytes,
                    Percentage = percentage
                });
            }
        }

        /// <summary>
        /// Reporting a fixed length lets the enclosing multipart content compute its total length
        /// without reading the stream.
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            length = _totalBytes;
            return true;
        }
    }

    // 上传进度信息
    public class UploadProgress
    {
        /// <summary>
        /// FileName and FileSize are filled only in the Starting report; the Uploading and final
        /// reports leave them at their defaults.
        /// </summary>
        public string FileName { get; set; } = "";
        public long BytesUploaded { get; set; }
        public long TotalBytes { get; set; }
        public long FileSize { get; set; }
        public int Percentage { get; set; }
        public UploadStatus Status { get; set; }
        public TimeSpan EstimatedTimeRemaining { get; set; }
    }

    // 上传结果
    public class UploadResult
    {
        /// <summary>
        /// On success Message is set and ErrorMessage stays empty; on failure it is the other way
        /// round.
        /// </summary>
        public bool Success { get; set; }
        public string Message { get; set; } = "";
        public string ErrorMessage { get; set; } = "";
        /// <summary>
        /// Holds the server body for 2xx and error statuses alike; it stays empty when no response
        /// was received.
        /// </summary>
        public string Response { get; set; } = "";
    }
}

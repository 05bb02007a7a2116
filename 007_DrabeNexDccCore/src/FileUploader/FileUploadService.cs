/*
 * Uploads one file as a multipart POST, with uid and jwt headers taken from an AccessToken and any
 * extra form fields. The file part is a ProgressStreamContent, which copies the file into the
 * request in 80 KB blocks and reports bytes sent. UploadFileWithProgressAsync reports Starting
 * before the POST, Uploading reports while HttpClient serializes the body, then Completed, Error
 * or Cancelled. Results never throw: every outcome, including exceptions, is returned as an
 * UploadResult. One HttpClient serves every upload made on an instance until Dispose; the
 * CancellationTokenSource is replaced each time an upload is cancelled.
 */
using DrabeNex.DccCore.Logs;
using DrabeNex.DccShare;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace DrabeNex.DccCore.FileUploader
{
    /// <summary>
    /// 文件上传服务
    /// </summary>
    public class FileUploadService : IDisposable
    {
        /// <summary>
        /// A single client is reused for every upload on this instance, and Dispose releases it.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Created in the constructor and replaced by CancelUpload, so a cancel affects only the
        /// uploads running at that moment.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// 构造函数
        /// </summary>
        public FileUploadService()
        {
            _cancellationTokenSource = new CancellationTokenSource();
            // A request that runs past 60 minutes ends in a TaskCanceledException, which the
            // OperationCanceledException handler reports as Cancelled.
            _httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromMinutes(60) // 设置超时时间
            };
        }
        /// <summary>
        /// 取消上传
        /// </summary>
        public void CancelUpload()
        {
            // This only signals the token; the running PostAsync stops and the upload method
            // returns its cancelled result.
            var cancelled = _cancellationTokenSource;
            _cancellationTokenSource = new CancellationTokenSource();
            cancelled?.Cancel();
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The token source is disposed before the client, and both are owned only by this
            // instance.
            _cancellationTokenSource?.Dispose();
            _httpClient?.Dispose();
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="uploadUrl"></param>
        /// <param name="progress"></param>
        /// <param name="acs"></param>
        /// <param name="formData"></param>
        /// <returns></returns>
        public async Task<UploadResult> UploadFileWithProgressAsync(
            string filePath,
            string uploadUrl,
            IProgress<UploadProgress> progress,
            AccessToken acs,
            Dictionary<string, string> formData = null)
        {
            // Every path out of this block returns an UploadResult; exceptions are turned into
            // failed results, not rethrown.
            try
            {
                // A missing file returns a failure before anything is reported to progress.
                if (!File.Exists(filePath))
                {
                    return new UploadResult { Success = false, ErrorMessage = "文件不存在" };
                }

                // The file length is read once here and is used both for progress and as the
                // declared content length.
                var fileInfo = new FileInfo(filePath);

                // The using declarations keep the file stream and the multipart body open until
                // the method returns, after the POST has finished.
                using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                // The content headers of this multipart body go out with the request, so uid and
                // jwt added below reach the server as request headers.
                using var content = new MultipartFormDataContent();

                // 添加文件
                var fileContent = new ProgressStreamContent(fileStream, progress, fileInfo.Length);
                // The file part is sent as raw bytes whatever the file's real type.
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                // acs is read without a null check; a null token throws here, and the general
                // handler turns that into an upload failure.
                content.Headers.Add("uid", acs.UserId);
                content.Headers.Add("jwt", acs.JWTToken);

                // The server receives the file under the form field name file, with the file's own
                // name as its filename.
                content.Add(fileContent, "file", fileInfo.Name);

                // 添加表单数据
                if (formData != null)
                {
                    // The extra fields follow the file part in the body; a dictionary holds each
                    // key once, so no field name repeats.
                    foreach (var item in formData)
                    {
                        content.Add(new StringContent(item.Value), item.Key);
                    }
                }

                // 开始上传
                progress?.Report(new UploadProgress
                {
                    Status = UploadStatus.Starting,
                    FileName = fileInfo.Name,
                    FileSize = fileInfo.Length
                });

                // ProgressStreamContent's Uploading reports fire during this await, while
                // HttpClient writes the body.
                var response = await _httpClient.PostAsync(uploadUrl, content, _cancellationTokenSource.Token);

                // Any status outside 200–299 is a failure, but the response body is still read and
                // returned.
                if (response.IsSuccessStatusCode)
                {
                    // The raw response text is returned as is; it is not parsed here.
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
                    // The server's error body is kept in Response so the caller can show it next
                    // to the status code.
                    var error = await response.Content.ReadAsStringAsync();

                    progress?.Report(new UploadProgress { Status = UploadStatus.Error });

                    return new UploadResult
                    {
                        Success = false,
                        ErrorMessage = $"服务器返回错误: {response.StatusCode}",
                        Response = error
                    };
                }
            }
            catch (OperationCanceledException)
            {
                // Both CancelUpload and the client timeout end here.
                progress?.Report(new UploadProgress { Status = UploadStatus.Cancelled });

                return new UploadResult { Success = false, ErrorMessage = "上传已取消" };
            }
            catch (Exception ex)
            {
                progress?.Report(new UploadProgress { Status = UploadStatus.Error });
                // Only the exception message is kept; the stack trace is dropped.
                return new UploadResult { Success = false, ErrorMessage = "上传失败: " + ex.Message };
            }
        }
    }
    
    /// <summary>
    /// 带进度的流内容
    /// </summary>
    public class ProgressStreamContent : StreamContent
    {
        /// <summary>
        /// The same stream given to the base class, read directly in SerializeToStreamAsync so each
        /// block can be counted.
        /// </summary>
        private readonly Stream _stream;
        private readonly IProgress<UploadProgress> _progress;
        /// <summary>
        /// The expected length, used both as the Content-Length and as the divisor for the
        /// percentage.
        /// </summary>
        private readonly long _totalBytes;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ProgressStreamContent(Stream stream, IProgress<UploadProgress> progress, long totalBytes)
            : base(stream)
        {
            _stream = stream;
            _progress = progress;
            _totalBytes = totalBytes;
        }

        /// <summary>
        /// 方法
        /// </summary>
        protected override async Task SerializeToStreamAsync(Stream stream, System.Net.TransportContext context)
        {
            // 81920 bytes per read, so a 200,000-byte file is sent in three blocks: 81920, 81920
            // and 36160.
            var buffer = new byte[81920]; // 80KB缓冲区
            // A long counter, so files over 2 GB do not overflow the byte count.
            long totalRead = 0;
            
            _progress?.Report(new UploadProgress
            {
                Status = UploadStatus.Uploading,
                BytesUploaded = 0,
                TotalBytes = _totalBytes,
                Percentage = 0
            });            
            // The loop reads from the stream's current position to the end, writing each block
            // before it reports progress.
            while (true)
            {
                // A read that returns 0 means the end of the file and ends the loop.
                var read = await _stream.ReadAsync(buffer, 0, buffer.Length);
                if (read <= 0)
                {
                    break;
                }
                // The block goes to the request stream before the count is raised, so the reported
                // bytes have already been handed on.
                await stream.WriteAsync(buffer, 0, read);
                totalRead += read;
                // Integer division rounds down: after 81920 of 200,000 bytes, 8192000 / 200000
                // gives 40, not 40.96.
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
        /// 计算内容长度
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            // Reporting the file length lets HttpClient send a Content-Length header instead of
            // chunked encoding.
            length = _totalBytes;
            return true;
        }
    }

    /// <summary>
    /// 上传进度信息类
    /// </summary>
    public class UploadProgress
    {
        /// <summary>
        /// 属性
        /// </summary>
        public UploadStatus Status { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public string FileName { get; set; } = "";
        /// <summary>
        /// 属性
        /// </summary>
        public long BytesUploaded { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public long TotalBytes { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public long FileSize { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public int Percentage { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public TimeSpan EstimatedTimeRemaining { get; set; }
    }
    
    /// <summary>
    /// 上传结果
    /// </summary>
    public class UploadResult
    {
        /// <summary>
        /// 属性
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public string Message { get; set; } = "";
        /// <summary>
        /// 属性
        /// </summary>
        public string ErrorMessage { get; set; } = "";
        /// <summary>
        /// 属性
        /// </summary>
        public string Response { get; set; } = "";
    }
}

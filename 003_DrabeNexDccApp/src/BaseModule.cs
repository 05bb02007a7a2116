/*
 * Wraps the document server's HTTP endpoints for the desktop client. Each request method creates
 * its own HttpClient and copies the user id and JWT from the AccessToken into request headers. It
 * then posts a JSON body to a path under the configured RFServerUri and parses the reply into
 * AjaxResult. The methods report failure in different ways: some log and return null, some throw,
 * and the save and sign calls return an error AjaxResult, so each caller must check the right way.
 * DownloadFile and UploadFile move file content and report running byte counts through a callback,
 * while small helpers format sizes, map extensions to MIME types, read parameters from arguments
 * or a local request, and keep server-given save paths inside a work directory.
 */
#define OSCODE
namespace DrabeNex.DccApp
{
    using Microsoft.Win32;
    using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
    using DrabeNex.DccApp.Modules;
    using DrabeNex.DccApp.Utility;
    using DrabeNex.DccCore.FileUploader;
    using DrabeNex.DccCore.Logs;
    using DrabeNex.DccCore.Utility;
    using DrabeNex.DccShare;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Text.Json;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Instances keep no connection state. Every request builds and disposes its own handler and
    /// client, and reads RFServerUri from the global configuration at call time, so a configuration
    /// change applies to the next call.
    /// </summary>
    public class BaseModule
    {
        /// <summary>
        /// Set once in the constructor and never reassigned; subclasses reach it only through
        /// UIRequest.
        /// </summary>
        private UIRequestHandler _requestHandler;
        private DateTime uploadStartTime = DateTime.Now;

        public BaseModule(UIRequestHandler requestHandler)
        {
            _requestHandler = requestHandler;
        }

        protected UIRequestHandler UIRequest
        {
            get
            {
                return _requestHandler;
            }
        }

        /// <summary>
        /// Posts form-encoded parameters to a local loopback endpoint on port 23023, with the
        /// module name in the query string, and sends the token under a "token" header instead of
        /// "jwt". A reply counts as success only if it parses, is not flagged as an error and
        /// carries non-null Data. Any other outcome is logged and returns null, so callers must
        /// null-check.
        /// </summary>
        public AjaxResult CallModule(string module, Dictionary<string, string> parameters, AccessToken acs)
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                // FormUrlEncodedContent turns each dictionary pair into key=value, URL-escaping
                // both, so values may contain spaces or ampersands.
                HttpContent httpContent = new FormUrlEncodedContent(parameters);
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("token", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");

                // Blocks on .Result, so the calling thread waits for the whole round trip.
                var response = httpClient.PostAsync("http://127.0.0.1:23023?module=" + module, httpContent).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonHelper.ToObject<AjaxResult>(response.Content.ReadAsStringAsync().Result);
                    // A reply with IsError false but null Data is still treated as a failure here.
                    if (result != null && !result.IsError && result.Data != null)
                    {
                        return result;
                    }
                    else
                    {
                        LogHelper.Error("文件信息获取失败-" + result?.Message);
                        return null;
                    }
                }
                else
                {
                    LogHelper.Error($"文件信息获取失败-{response.StatusCode}");
                    return null;
                }
            }
        }

        /// <summary>
        /// Asks the server whether the user's file fileName stands in the storage folder name, with
        /// down=false, and returns whatever AjaxResult it sends back. Unlike the Get* helpers, it
        /// does not inspect IsError, so the caller must.
        /// An unparseable body or a non-success status becomes an error AjaxResult; it never
        /// returns null.
        /// </summary>
        public AjaxResult CheckMyFilePysicalFile(string name, string fileName, AccessToken acs)
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(
                    JsonHelper.ToJson(new { name, fileName, down = false }));

                // Every server call except CallModule and the form-data path sends the same uid
                // and jwt header pair.
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                // Replaces the default text/plain type that StringContent sets, so the server
                // reads the body as JSON.
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(
                    RFServerUri + $"{"/OS/Query?knl=ProjectAdmin&ma=Admin.UserFile/DownloadUserFiles"}", httpContent).Result;

                return response.IsSuccessStatusCode ?
                    JsonHelper.ToObject<AjaxResult>(response.Content.ReadAsStringAsync().Result) ?? AjaxResult.Error("服务端响应失败") :
                    AjaxResult.Error($"文件信息获取失败-{response.StatusCode}");
            }
        }

        /// <summary>
        /// Same failure handling as CheckMyFilePysicalFile, but aimed at the project-file download
        /// check, which names the file by id.
        /// </summary>
        public AjaxResult CheckProjectFilePysicalFile(string id, AccessToken acs)
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(
                    JsonHelper.ToJson(new { id, down = false }));

                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(
                    RFServerUri + $"{"/OS/Query?knl=ProjectAdmin&ma=Admin.WorkProjectFile/FileCheckDownload"}", httpContent).Result;

                return response.IsSuccessStatusCode ?
                    JsonHelper.ToObject<AjaxResult>(response.Content.ReadAsStringAsync().Result) ?? AjaxResult.Error("服务端响应失败") :
                    AjaxResult.Error($"文件信息获取失败-{response.StatusCode}");
            }
        }

        /// <summary>
        /// Streams a POST response to filePath in 8 KB chunks and calls processCall after each
        /// chunk with (bytes so far, total). Any exception, whether network, file or callback, is
        /// caught and returned as an error AjaxResult with the exception message. On a non-success
        /// status the target file is left untouched, because it is opened only after the status
        /// check.
        /// </summary>
        public async Task<AjaxResult> DownloadFile(AccessToken acs, string url, string filePath, dynamic reqJson, Action<long, long> processCall)
        {
            string tempPath = filePath + ".download";
            try
            {
                // An existing file has its attributes set through FileHelper before
                // the completed download below replaces it.
                if (File.Exists(filePath))
                {
                    FileHelper.SetFileAttributes(filePath, true);
                }
                using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
                using (var http = new HttpClient(httpClientHandler))
                {
                    HttpContent httpContent = new StringContent(JsonHelper.ToJson(reqJson), Encoding.UTF8, "application/json");
                    httpContent.Headers.Add("uid", acs.UserId);
                    httpContent.Headers.Add("jwt", acs.JWTToken);
                    HttpResponseMessage httpResponseMessage = await http.SendAsync(new HttpRequestMessage(HttpMethod.Post, url) { Content = httpContent }, HttpCompletionOption.ResponseHeadersRead);
                    // The service answers an error as JSON (AjaxResult) in place of the file.
                    if (httpResponseMessage.Content.Headers.ContentType?.MediaType == "application/json")
                    {
                        return JsonHelper.ToObject<AjaxResult>(await httpResponseMessage.Content.ReadAsStringAsync()) ?? AjaxResult.Error("服务端响应失败");
                    }
                    if (httpResponseMessage.IsSuccessStatusCode)
                    {
                        // Reads the body as a stream so large files never need to fit in memory.
                        Stream st = httpResponseMessage.Content.ReadAsStream();

                        byte[] buffer = new byte[8192];
                        long totalBytesRead = 0;
                        // totalBytes is -1 when the server sends no Content-Length, so callers
                        // computing a percentage must treat a negative total as unknown.
                        long totalBytes = httpResponseMessage.Content.Headers.ContentLength ?? -1;
                        using (var fileStream = new FileStream(tempPath, FileMode.Create, System.IO.FileAccess.Write, FileShare.None, 8192, true))
                        {
                            int bytesRead;
                            // Reads can return fewer than 8192 bytes. For a 20000-byte body,
                            // progress may arrive as 8192, 16384 and then 20000, but the step
                            // sizes are not fixed.
                            while ((bytesRead = await st.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                await fileStream.WriteAsync(buffer.AsMemory(0, bytesRead));
                                totalBytesRead += bytesRead;
                                // processCall is invoked with no null check; a null delegate
                                // throws after the first write and the method returns an error
                                // result.
                                processCall(totalBytesRead, totalBytes);
                            }
                            fileStream.Close();
                            st.Close();
                            File.Move(tempPath, filePath, true);
                            return await Task.FromResult(AjaxResult.Success("ok"));
                        }
                    }
                    else
                    {
                        return await Task.FromResult(AjaxResult.Error($"文件信息获取失败-{httpResponseMessage.StatusCode}"));
                    }
                }
            }
            catch (Exception e)
            {
                try { File.Delete(tempPath); } catch { }
                return await Task.FromResult(AjaxResult.Error(e.Message ?? ""));
            }
        }

        /// <summary>
        /// Divides by 1024 until the value would round below 1 unit. So 1536 gives "1.5 KB", and
        /// 600 gives "0.6 KB" because 600/1024 rounds up to 1.
        /// </summary>
        public string FormatFileSize(long bytes)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            int unitIndex = 0;
            decimal size = bytes;
            // Math.Round on a decimal uses banker's rounding, so exactly 512 bytes (0.5) rounds to
            // 0 and stays "512.0 B", while 513 moves up to KB.
            while (Math.Round(size / 1024) >= 1)
            {
                size /= 1024;
                unitIndex++;
            }
            // The n1 format keeps one decimal place and uses the current culture's digit grouping
            // and decimal separator.
            return $"{size:n1} {sizes[unitIndex]}";
        }

        /// <summary>
        /// Looks for an exact "--key" token and returns the token after it, provided that token
        /// exists and does not itself start with "--". With ["--id","42"] and key "id" it returns
        /// "42". With ["--id","--name","x"] the first match is skipped and scanning continues, so
        /// the result is empty unless a later "--id" has a value.
        /// </summary>
        public string GetArgument(string[] arguments, string key)
        {
            // Callers may pass the key with or without the leading dashes; both forms match the
            // same argument.
            if (!key.StartsWith("--"))
                key = "--" + key;
            if (arguments == null) return string.Empty;
            for (int i = 0; i < arguments.Length; i++)
            {
                // The length check guarantees i + 1 is in range, so a key given as the last token
                // yields no value.
                if (arguments[i] == key && arguments.Length >= i + 2)
                {
                    // A null element makes this comparison null rather than false, so a null value
                    // is skipped, just as a dash-prefixed one is.
                    if (arguments[i + 1]?.StartsWith("--") == false)
                    {
                        return arguments[i + 1] ?? "";
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Expects the extension with its leading dot, as Path.GetExtension returns it. Matching
        /// ignores case, so ".JPG" gives image/jpeg. An extension without the dot, or one not
        /// listed, falls back to application/octet-stream.
        /// </summary>
        public string GetContentType(string fileExtension)
        {
            switch (fileExtension.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".png":
                    return "image/png";
                case ".gif":
                    return "image/gif";
                case ".pdf":
                    return "application/pdf";
                case ".doc":
                    return "application/msword";
                case ".docx":
                    return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case ".xls":
                    return "application/vnd.ms-excel";
                case ".xlsx":
                    return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case ".zip":
                    return "application/zip";
                default:
                    return "application/octet-stream";
            }
        }

        /// <summary>
        /// Fetches the signed-in user's profile with an empty JSON object as the body. It returns
        /// the full AjaxResult only when Data is present and not flagged as an error; any other
        /// outcome is logged and gives null.
        /// </summary>
        public AjaxResult<T> GetCurrentUserInfo<T>(AccessToken acs) where T : class
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(new { }));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(RFServerUri + "/OS/GetPersonalInfo", httpContent).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonHelper.ToObject<AjaxResult<T>>(response.Content.ReadAsStringAsync().Result);
                    if (result != null && !result.IsError && result.Data != null)
                    {
                        return result;
                    }
                    else
                    {
                        LogHelper.Error("查询当前用户信息-" + result?.Message);
                        return null;
                    }
                }
                else
                {
                    LogHelper.Error($"查询当前用户信息-{response.StatusCode}");
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds a collection holding one entry per requested key, taken from the form data of a
        /// local HTTP request when one is given, otherwise from command-line style arguments. Keys
        /// keep the order of the keys array, and a repeated key is added twice, so
        /// NameValueCollection.Get returns both values joined by a comma.
        /// </summary>
        public NameValueCollection GetKeyValues(string[] keys, HttpListenerContext context, params string[] args)
        {
            NameValueCollection values = new NameValueCollection();
            // A non-null context takes priority; args are ignored whenever a request is present.
            if (context != null)
            {
                HttpListenerPostParaHelper helper = new HttpListenerPostParaHelper(context.Request);
                var data = helper.GetFormData();
                foreach (var key in keys)
                {
                    values.Add(key, data.Get(key));
                }
            }
            else
            {
                foreach (var key in keys)
                {
                    // On the argument path a missing key becomes an empty string, never null,
                    // because GetArgument always returns a string.
                    values.Add(key, GetArgument(args, key));
                }
            }
            return values;
        }

        /// <summary>
        /// Unlike the other getters, it unwraps the reply: the server's AjaxResult wraps a
        /// DTOResult, and only that inner DTOResult is returned. Any failure throws with the server
        /// message or the status code, so callers need a try/catch, not a null check.
        /// </summary>
        public DTOResult<T> GetProjectFileInfo<T>(string id, AccessToken acs) where T : class
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(new { id }));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(
                    RFServerUri + $"{"/OS/Query?knl=ProjectAdmin&ma=Admin.WorkProjectFile/WorkProjectFileDetail"}", httpContent).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonHelper.ToObject<AjaxResult<DTOResult<T>>>(response.Content.ReadAsStringAsync().Result);
                    if (result != null && !result.IsError && result.Data != null)
                    {
                        return result?.Data;
                    }
                    else
                    {
                        throw new Exception("文件信息获取失败-" + result?.Message);
                    }
                }
                else
                {
                    throw new Exception($"文件信息获取失败-{response.StatusCode}");
                }
            }
        }

        /// <summary>
        /// Returns the category detail wrapped in AjaxResult. Like GetProjectFileInfo, it throws on
        /// a missing body, an error flag, null Data or a non-success status.
        /// </summary>
        public AjaxResult<T> GetProjectFileCatetory<T>(string id, AccessToken acs) where T : class
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(new { id }));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(
                    RFServerUri + $"{"/OS/Query?knl=ProjectAdmin&ma=Admin.WorkProjectFile/WorkProjectFileCategoryDetail"}", httpContent).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonHelper.ToObject<AjaxResult<T>>(response.Content.ReadAsStringAsync().Result);
                    if (result != null && !result.IsError && result.Data != null)
                    {
                        return result;
                    }
                    else
                    {
                        throw new Exception("文件信息获取失败-" + result?.Message);
                    }
                }
                else
                {
                    throw new Exception($"文件信息获取失败-{response.StatusCode}");
                }
            }
        }

        /// <summary>
        /// Same request and throwing behaviour as the category lookup, aimed at the project detail
        /// endpoint.
        /// </summary>
        public AjaxResult<T> GetProjectInfo<T>(string id, AccessToken acs) where T : class
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(new { id }));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(
                    RFServerUri + $"{"/OS/Query?knl=ProjectAdmin&ma=Admin.WorkProject/WorkProjectDetail"}", httpContent).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonHelper.ToObject<AjaxResult<T>>(response.Content.ReadAsStringAsync().Result);
                    if (result != null && !result.IsError && result.Data != null)
                    {
                        return result;
                    }
                    else
                    {
                        throw new Exception("文件信息获取失败-" + result?.Message);
                    }
                }
                else
                {
                    throw new Exception($"文件信息获取失败-{response.StatusCode}");
                }
            }
        }

        /// <summary>
        /// Sends the id both in the JSON body and as the appid query value, posting to a fixed
        /// absolute address rather than under RFServerUri. Failures are logged and return null.
        /// </summary>
        public AjaxResult<T> GetToolInfo<T>(string id, AccessToken acs) where T : class
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(new { id }));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync("https://mgr.toolcenter.example/memberrs/getinfo?appid=" + id, httpContent).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonHelper.ToObject<AjaxResult<T>>(response.Content.ReadAsStringAsync().Result);
                    if (result != null && !result.IsError && result.Data != null)
                    {
                        return result;
                    }
                    else
                    {
                        LogHelper.Error("查询工具信息失败-" + result?.Message);
                        return null;
                    }
                }
                else
                {
                    LogHelper.Error($"查询工具信息失败-{response.StatusCode}");
                    return null;
                }
            }
        }

        /// <summary>
        /// Posts an empty body to read the message count. It uses the log-and-return-null style, so
        /// a null result means either a transport failure or a server-side error.
        /// </summary>
        public AjaxResult<T> GetTopicMessageCount<T>(AccessToken acs) where T : class
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(new { }));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(RFServerUri + "/OS/TopicMessageCount", httpContent).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonHelper.ToObject<AjaxResult<T>>(response.Content.ReadAsStringAsync().Result);
                    if (result != null && !result.IsError && result.Data != null)
                    {
                        return result;
                    }
                    else
                    {
                        LogHelper.Error("用户信息获取失败-" + result?.Message);
                        return null;
                    }
                }
                else
                {
                    LogHelper.Error($"用户信息获取失败-{response.StatusCode}");
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads the user's state. Unlike the user-info and message-count calls, it throws on any
        /// failure, so a caller cannot mistake a failed lookup for an empty state.
        /// </summary>
        public AjaxResult<T> GetUserState<T>(AccessToken acs) where T : class
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(new { }));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(RFServerUri + "/OS/UserState/userstate", httpContent).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonHelper.ToObject<AjaxResult<T>>(response.Content.ReadAsStringAsync().Result);
                    if (result != null && !result.IsError && result.Data != null)
                    {
                        return result;
                    }
                    else
                    {
                        throw new Exception("用户状态获取失败-" + result?.Message);
                    }
                }
                else
                {
                    throw new Exception($"用户状态获取失败-{response.StatusCode}");
                }
            }
        }

        /// <summary>
        /// Joins a server-supplied relative save path onto the mapped work directory and rejects
        /// any result outside it. With base C:\work, "a\b.dwg" is accepted; "..\x" resolves to a
        /// relative path starting "..\" and throws; a rooted "D:\x" makes Path.Combine return
        /// "D:\x", whose relative form from C:\work is itself rooted, so it throws too. The
        /// combined path is returned as built, not the normalized full path.
        /// </summary>
        public string RenderLocalPath(WorkDirectoryMapping mapping, string serverSavePath)
        {
            var basePath = mapping.GetPhysicalPath(false);
            var localSavePath = Path.Combine(basePath, serverSavePath);
            // An empty base is treated as the current directory, so GetFullPath gets a valid
            // argument and the comparison still has a reference point.
            var fullBase = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            var fullTarget = Path.GetFullPath(string.IsNullOrEmpty(localSavePath) ? "." : localSavePath);
            // Both sides are made absolute first, so "a\..\..\x" is collapsed before the check
            // rather than slipping through as literal text.
            var relative = Path.GetRelativePath(fullBase, fullTarget);
            // The check needs a separator after "..", so a name such as "..notes.txt" inside the
            // directory is still accepted, and a target equal to the base (relative ".") passes.
            if (relative == ".."
                || relative.StartsWith(".." + Path.DirectorySeparatorChar)
                || relative.StartsWith(".." + Path.AltDirectorySeparatorChar)
                || Path.IsPathRooted(relative))
            {
                throw new InvalidOperationException("文件保存路径不在工作目录内-" + serverSavePath);
            }
            return localSavePath;
        }

        /// <summary>
        /// Sends the whole submit object as JSON to the sign endpoint and returns the parsed server
        /// result without checking IsError. Only an unparseable body or a non-success status is
        /// turned into an error result here.
        /// </summary>
        public AjaxResult SignProjectFile(WorkFileSubmitInfo file, AccessToken acs)
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(file));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(
                    RFServerUri + $"{"/OS/Query?knl=ProjectAdmin&ma=Admin.WorkProjectFile/WorkProjectFileSign"}", httpContent).Result;

                return response.IsSuccessStatusCode ?
                    JsonHelper.ToObject<AjaxResult>(response.Content.ReadAsStringAsync().Result) ?? AjaxResult.Error("文件信息更新失败-") :
                    AjaxResult.Error($"文件信息更新失败-{response.StatusCode}");
            }
        }

        /// <summary>
        /// Delegates the transfer to FileUploadService and turns its outcome into an AjaxResult of
        /// RFFileUploadResult. Any thrown exception is returned as an error carrying its message.
        /// </summary>
        public async Task<AjaxResult<RFFileUploadResult>> UploadFile(AccessToken acs, string filePath, string url, CancellationToken cancellationToken, Action<long, long> processCall, Dictionary<string, string> formData = null, MediaTypeHeaderValue mtype = null)
        {
            try
            {
                var fileInfo = new FileInfo(filePath);
                using (FileUploadService fileUploadService = new FileUploadService())
                using (cancellationToken.Register(fileUploadService.CancelUpload))
                {
                    // Progress<T> captures the current synchronization context when it is built.
                    // Started from the WinForms UI thread, processCall runs on that thread and may
                    // touch controls directly.
                    IProgress<UploadProgress> progressReporter = new Progress<UploadProgress>((UploadProgress progress) =>
                    {
                        // The total passed on is the local file's length, not a server figure;
                        // FileInfo reads that length from disk when it is first used.
                        processCall?.Invoke(progress.BytesUploaded, fileInfo.Length);
                    });
                    var result = await fileUploadService.UploadFileWithProgressAsync(filePath, url, progressReporter, acs, formData);
                    // A failed transfer and a successful transfer whose body is not a valid
                    // AjaxResult get different messages, which lets the user tell a network
                    // problem from a server error.
                    if (result.Success)
                    {
                        var res = JsonHelper.ToObject<AjaxResult<RFFileUploadResult>>(result.Response);
                        return res ?? AjaxResult<RFFileUploadResult>.Error("响应失败,服务端出现错误");
                    }
                    else
                    {
                        return AjaxResult<RFFileUploadResult>.Error("响应失败，请检查网络");
                    }
                }
            }
            catch (Exception ex)
            {
                return AjaxResult<RFFileUploadResult>.Error(ex.Message ?? "");
            }
        }

        /// <summary>
        /// Saves edited file metadata. Like SignProjectFile, it returns the server's own result for
        /// the caller to inspect, and builds an error result only when the status fails or the body
        /// does not parse.
        /// </summary>
        public AjaxResult WorkProjectFileSave(WorkFileSubmitInfo file, AccessToken acs)
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(file));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(
                    RFServerUri + $"{"/OS/Query?knl=ProjectAdmin&ma=Admin.WorkProjectFile/WorkProjectFileSave"}", httpContent).Result;

                return response.IsSuccessStatusCode ?
                    JsonHelper.ToObject<AjaxResult>(response.Content.ReadAsStringAsync().Result) ?? AjaxResult.Error("文件信息更新失败-") :
                    AjaxResult.Error($"文件信息更新失败-{response.StatusCode}");
            }
        }

        /// <summary>
        /// Mixes two failure styles: a non-success status returns an error AjaxResult, while a
        /// successful status whose body is missing, flagged as an error or lacks Data throws.
        /// Callers need both a try/catch and an IsError check.
        /// </summary>
        public async Task<AjaxResult<T>> WorkProjectFileCategorySave<T>(WorkProjectFileCatalogSubmitDto cat, AccessToken acs)
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(cat));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(
                    RFServerUri + $"{"/OS/Query?knl=ProjectAdmin&ma=Admin.WorkProjectFile/WorkProjectFileCategorySave"}", httpContent).Result;

                if (response.IsSuccessStatusCode)
                {
                    var result = JsonHelper.ToObject<AjaxResult<T>>(await response.Content.ReadAsStringAsync());
                    if (result != null && !result.IsError && result.Data != null)
                    {
                        return result;
                    }
                    else
                    {
                        throw new Exception("文件目录信息更新失败-" + result?.Message);
                    }
                }
                else
                {
                    return AjaxResult<T>.Error($"文件目录信息更新失败-{response.StatusCode}");
                }
            }
        }

        /// <summary>
        /// Registers a batch of files under a category with one authorisation type. The file list
        /// is serialised first and embedded as a string property, so the request body carries Files
        /// as escaped JSON text rather than a nested array. Only transport and parse failures
        /// become an error result.
        /// </summary>
        public AjaxResult WorkProjectFileUpload(string Category, int AuthType, List<WorkFileSubmitInfo> Files, AccessToken acs)
        {
            var RFServerUri = SELBETROEnviroment.MainConfig.RFServerUri;
            using (var httpClientHandler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None })
            using (var httpClient = new HttpClient(httpClientHandler))
            {
                HttpContent httpContent = new StringContent(JsonHelper.ToJson(new
                {
                    Category,
                    AuthType,
                    Files = JsonHelper.ToJson(Files)
                }));
                httpContent.Headers.Add("uid", acs.UserId);
                httpContent.Headers.Add("jwt", acs.JWTToken);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response = httpClient.PostAsync(
                    RFServerUri + $"{"/OS/Query?knl=ProjectAdmin&ma=Admin.WorkProjectFile/WorkProjectFileUpload"}", httpContent).Result;

                return response.IsSuccessStatusCode ?
                    JsonHelper.ToObject<AjaxResult>(response.Content.ReadAsStringAsync().Result) ?? AjaxResult.Error("文件信息更新失败-") :
                    AjaxResult.Error($"文件信息更新失败-{response.StatusCode}");
            }
        }
    }
}

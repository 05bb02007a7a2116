/*
 * Posts JSON to HTTP endpoints and sends file notices to the messaging API. Post blocks on the
 * request and catches every exception, logging it and returning an empty string.
 * SendMpFileNoticeMessage builds on Post: it checks the reply and logs any failure, and it never
 * throws to its caller.
 */
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.Contracts;
using System.Net;
using System.Text;

namespace DrabeNex.DccService.KernelModules.Project.Utility
{
    public class HttpClientService
    {
        private static readonly HttpClient _client = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None });

        /// <summary>
        /// Serializes postData with JsonHelper and returns the response body as text, whatever the
        /// status code. An empty string means the request itself failed.
        /// </summary>
        public static string Post(string url, object postData)
        {
            try
            {
                var data = new StringContent(JsonHelper.ToJson(postData), Encoding.UTF8, "application/json");
                var text = _client.PostAsync(url, data).Result.Content.ReadAsStringAsync().Result;
                return text;
            }
            catch (HttpRequestException ex)
            {
                LogHelper.Error(ex, "post异常");
                return string.Empty;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "post异常");
                return string.Empty;
            }
        }

        public static void SendMpFileNoticeMessage(string openids, string project, string file, string res)
        {
            // The base address comes from OSRuntime.Config.HMBOSMPApi and must end with a slash
            // for the path to join correctly.
            var url = $"{OSRuntime.Config.HMBOSMPApi}ThirdPart/SendMpFileNoticeMessage";
            var data = new
            {
                openids,
                project,
                file,
                res,
            };
            var postResult = Post(url, data);
            // Post has already logged a failed request.
            if (string.IsNullOrEmpty(postResult))
            {
                return;
            }
            try
            {
                // A reply that starts with "<" is markup rather than JSON, so it is logged as an
                // error instead of being parsed.
                if (postResult.Trim().StartsWith("<"))
                {
                    LogHelper.Error($"【文件通知发送失败】:openid={openids};message={postResult}");
                    return;
                }
                var apiResp = JsonHelper.ToObject<AnySimpleDTO>(postResult);
                // A parsed reply flagged as an error is logged at debug level, together with its
                // Data.
                if (apiResp != null && apiResp.IsError)
                {
                    LogHelper.Debug($"【文件通知发送失败】:openid={openids};message={apiResp.Data}");
                }
            }
            catch (Exception e)
            {
                // JSON parse failures end up here and are logged at debug level with the stack
                // trace.
                LogHelper.Debug($"【文件通知发送异常】:openid={openids};message={e.Message},trace={e.StackTrace}");
            }
        }
    }
}

/*
 * A login verification: SendCode issues a code for a target (account, phone or mailbox) and returns
 * the request id that CheckCode later verifies it with.
 */
using DrabeNex.DccService.Framework.Contracts;

namespace DrabeNex.DccService.Framework.Authorization
{
    public interface ILoginValidator
    {
        AjaxResult<ValidateCodeInfo> SendCode(string target, int len, Action<string>? callback = null);

        AjaxResult CheckCode(string requestId, string target, int code);
    }

    /// <summary>
    /// 验证码请求：请求编号与图片内容（Base64）
    /// </summary>
    public class ValidateCodeInfo
    {
        public string RequestID { get; set; } = "";
        public string Base64Content { get; set; } = "";
    }
}

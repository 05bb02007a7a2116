/*
 * Answers an empty or unknown editor action with an error state and nothing else.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace DrabeNex.DccService.Extends.Uploader.Ueditor
{
    public class NotSupportedHandler : Handler
    {
        public NotSupportedHandler(IWebHostEnvironment env, HttpContext context) : base(env, context)
        {
        }

        public override object Process(string uploadFileName, byte[]? uploadFileBytes)
        {
            return new { state = "action 参数为空或者 action 不被支持。" };
        }
    }
}

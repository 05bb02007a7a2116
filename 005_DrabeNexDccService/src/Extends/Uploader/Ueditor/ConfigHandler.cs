/*
 * Answers the editor's "config" action with the whole editor configuration read by Config, so the
 * editor learns the action names, field names, limits and URL prefixes it should use.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace DrabeNex.DccService.Extends.Uploader.Ueditor
{
    public class ConfigHandler : Handler
    {
        public ConfigHandler(IWebHostEnvironment env, HttpContext context) : base(env, context)
        {
        }

        public override object Process(string uploadFileName, byte[]? uploadFileBytes)
        {
            return Config.Root;
        }
    }
}

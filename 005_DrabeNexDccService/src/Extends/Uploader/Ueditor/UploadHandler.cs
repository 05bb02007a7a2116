/*
 * Saves one upload from the editor under the web root following the action's PathFormat. The
 * bytes come from the controller, else from the request file named UploadFieldName, or, for a
 * base64 action, from that form field's text. The size and extension are checked first; the
 * result carries the state text, url, title, original name, type and size.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

namespace DrabeNex.DccService.Extends.Uploader.Ueditor
{
    public class UploadHandler : Handler
    {
        private readonly UploadConfig _config;

        public UploadHandler(IWebHostEnvironment env, HttpContext context, UploadConfig config) : base(env, context)
        {
            _config = config;
        }

        public override object Process(string uploadFileName, byte[]? uploadFileBytes)
        {
            var original = uploadFileName ?? "";
            var bytes = uploadFileBytes;
            var request = Context.Request;

            if (_config.Base64)
            {
                original = _config.Base64Filename;
                var text = request.HasFormContentType ? request.Form[_config.UploadFieldName].ToString() : "";
                try
                {
                    bytes = string.IsNullOrEmpty(text) ? null : Convert.FromBase64String(text);
                }
                catch (FormatException)
                {
                    bytes = null;
                }
            }
            else if (bytes == null && request.HasFormContentType && request.Form.Files.GetFile(_config.UploadFieldName) is { } file)
            {
                original = file.FileName;
                using var stream = new MemoryStream();
                file.CopyTo(stream);
                bytes = stream.ToArray();
            }

            var extension = Path.GetExtension(original).ToLowerInvariant();
            if (bytes == null || bytes.Length == 0)
                return Result(UploadState.Unknown, original);
            if (_config.SizeLimit > 0 && bytes.Length > _config.SizeLimit)
                return Result(UploadState.SizeLimitExceed, original);
            if (!_config.AllowExtensions.Any(allowed => string.Equals(allowed, extension, StringComparison.OrdinalIgnoreCase)))
                return Result(UploadState.TypeNotAllow, original);

            var state = Save(_config.PathFormat, original, extension, bytes, out var savedPath);
            if (state != UploadState.Success)
                return Result(state, original);

            return new
            {
                state = StateText(state),
                url = ToUrl(savedPath),
                title = Path.GetFileName(savedPath),
                original,
                type = extension,
                size = bytes.Length
            };
        }

        private static object Result(UploadState state, string original)
        {
            return new { state = StateText(state), original };
        }
    }
}

/*
 * Image verification: SendCode draws a random numeric code as an SVG picture (returned Base64) and
 * keeps the code in the cache under a new request id for ten minutes; CheckCode accepts it once.
 */
using System.Security.Cryptography;
using System.Text;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;

namespace DrabeNex.DccService.Framework.Authorization.LoginValidator.Impls
{
    public class ImageLoginValidator : ILoginValidator
    {
        private const string KeyTemplate = "LOGIN_VALIDATE_{0}";
        private readonly RedisProviderFactory _factory;

        public ImageLoginValidator(RedisProviderFactory factory)
        {
            _factory = factory;
        }

        public AjaxResult<ValidateCodeInfo> SendCode(string target, int len, Action<string>? callback = null)
        {
            // At least one digit is drawn even when len is 0 or negative, and each digit is 0 to
            // 9, so len 4 can give "0381".
            var code = string.Concat(Enumerable.Range(0, Math.Max(1, len)).Select(_ => RandomNumberGenerator.GetInt32(10)));
            var requestId = Guid.NewGuid().ToString("N");
            // Stored as "target|code" for ten minutes so CheckCode can match the target as well as
            // the code.
            _factory.Context.StringSet(string.Format(KeyTemplate, requestId), target + "|" + code, TimeSpan.FromMinutes(10));
            callback?.Invoke(code);
            // The width allows 22 pixels per digit plus 10, so 4 digits give a picture 98 wide and
            // 40 high.
            var svg = new StringBuilder($"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{code.Length * 22 + 10}\" height=\"40\"><rect width=\"100%\" height=\"100%\" fill=\"#f4f4f4\"/>");
            for (int i = 0; i < code.Length; i++)
            {
                // Digit i sits at x 8+i*22 with its baseline shifted to between 24 and 32, and is
                // rotated -15 to 15 degrees about (16+i*22, 20).
                svg.Append($"<text x=\"{8 + i * 22}\" y=\"{28 + RandomNumberGenerator.GetInt32(-4, 5)}\" font-size=\"24\" font-family=\"monospace\" transform=\"rotate({RandomNumberGenerator.GetInt32(-15, 16)} {16 + i * 22} 20)\">{code[i]}</text>");
            }
            // Four grey noise lines run from the left part (x 0–39) to x 60–139.
            for (int i = 0; i < 4; i++)
            {
                svg.Append($"<line x1=\"{RandomNumberGenerator.GetInt32(0, 40)}\" y1=\"{RandomNumberGenerator.GetInt32(0, 40)}\" x2=\"{RandomNumberGenerator.GetInt32(60, 140)}\" y2=\"{RandomNumberGenerator.GetInt32(0, 40)}\" stroke=\"#999\"/>");
            }
            svg.Append("</svg>");
            // The SVG markup is UTF-8 encoded and then Base64 encoded into Base64Content.
            return AjaxResult<ValidateCodeInfo>.Success(new ValidateCodeInfo
            {
                RequestID = requestId,
                Base64Content = Convert.ToBase64String(Encoding.UTF8.GetBytes(svg.ToString()))
            }, "ok");
        }

        public AjaxResult CheckCode(string requestId, string target, int code)
        {
            var key = string.Format(KeyTemplate, requestId);
            var stored = _factory.Context.StringGet<string>(key);
            if (string.IsNullOrEmpty(stored))
            {
                return AjaxResult.Error("验证码已过期，请重新获取", 500);
            }
            // The code is removed before it is compared, so a request id is good for one check
            // only.
            _factory.Context.KeyDelete(key);
            var parts = stored.Split('|');
            // The comparison is numeric, so a stored "0381" matches a submitted 381.
            if (!string.Equals(parts[0], target, StringComparison.OrdinalIgnoreCase) || !int.TryParse(parts[1], out var expected) || expected != code)
            {
                return AjaxResult.Error("验证码不正确", 500);
            }
            return AjaxResult.Success("验证通过");
        }
    }
}

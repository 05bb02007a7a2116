/*
 * Behaviour verification (a slider): SendCode picks a target position from 0 to 100 and keeps it
 * under a new request id for ten minutes; CheckCode accepts, once, a position within Tolerance.
 */
using System.Security.Cryptography;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;

namespace DrabeNex.DccService.Framework.Authorization.LoginValidator.Impls
{
    public class BehaviorLoginValidator : ILoginValidator
    {
        /// <summary>
        /// A submitted position passes when it is within 3 of the stored one, so a stored 42
        /// accepts any code from 39 to 45.
        /// </summary>
        public const int Tolerance = 3;
        private const string KeyTemplate = "LOGIN_BEHAVIOR_{0}";
        private readonly RedisProviderFactory _factory;

        public BehaviorLoginValidator(RedisProviderFactory factory)
        {
            _factory = factory;
        }

        public AjaxResult<ValidateCodeInfo> SendCode(string target, int len, Action<string>? callback = null)
        {
            // The upper bound is exclusive, so the position runs from 0 to 100 inclusive.
            var position = RandomNumberGenerator.GetInt32(0, 101);
            var requestId = Guid.NewGuid().ToString("N");
            // Stored as "target|position" under the request id so CheckCode can match both the
            // target and the position, and it expires after ten minutes.
            _factory.Context.StringSet(string.Format(KeyTemplate, requestId), target + "|" + position, TimeSpan.FromMinutes(10));
            callback?.Invoke(position.ToString());
            return AjaxResult<ValidateCodeInfo>.Success(new ValidateCodeInfo { RequestID = requestId, Base64Content = position.ToString() }, "ok");
        }

        public AjaxResult CheckCode(string requestId, string target, int code)
        {
            var key = string.Format(KeyTemplate, requestId);
            var stored = _factory.Context.StringGet<string>(key);
            if (string.IsNullOrEmpty(stored))
            {
                return AjaxResult.Error("验证已过期，请重新验证", 500);
            }
            // The key is deleted before the comparison, so each request id can be checked only
            // once, whether or not the check passes.
            _factory.Context.KeyDelete(key);
            var parts = stored.Split('|');
            // parts[0] is the target, compared case-insensitively, and parts[1] is the expected
            // position.
            if (!string.Equals(parts[0], target, StringComparison.OrdinalIgnoreCase) || !int.TryParse(parts[1], out var expected) || Math.Abs(expected - code) > Tolerance)
            {
                return AjaxResult.Error("验证未通过", 500);
            }
            return AjaxResult.Success("验证通过");
        }
    }
}

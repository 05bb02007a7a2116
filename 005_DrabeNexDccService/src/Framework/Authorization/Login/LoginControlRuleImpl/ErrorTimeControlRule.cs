/*
 * Refuses logins for an account after MaxErrors failed attempts within LockMinutes. Failures are
 * counted in the cache per account name; the count expires LockMinutes after the last failure.
 */
using DrabeNex.DccService.Framework.Connector.RedisLite;

namespace DrabeNex.DccService.Framework.Authorization.Login.LoginControlRuleImpl
{
    public class ErrorTimeControlRule : ILoginControlRule
    {
        public const int MaxErrors = 5;
        public const int LockMinutes = 30;

        private readonly RedisProviderFactory _factory;

        public ErrorTimeControlRule(RedisProviderFactory factory)
        {
            _factory = factory;
        }

        private static string Key(string user) => "LOGIN_ERROR_" + (user ?? "").ToLowerInvariant();

        public (bool, string) Check(string user, string ip)
        {
            var count = _factory.Context.StringGet<double>(Key(user));
            return count >= MaxErrors ? (false, $"登录失败次数过多，请{LockMinutes}分钟后再试") : (true, "");
        }

        public void Update(LoginStatus status, string user, string pwd, string ip)
        {
            if (status == LoginStatus.Success) return;
            var key = Key(user);
            _factory.Context.StringIncrement(key);
            _factory.Context.KeyExpire(key, TimeSpan.FromMinutes(LockMinutes));
        }
    }
}

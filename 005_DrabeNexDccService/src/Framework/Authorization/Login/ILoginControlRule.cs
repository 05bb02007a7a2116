/*
 * A rule checked before each login (Check) and told of each failed one (Update).
 */
namespace DrabeNex.DccService.Framework.Authorization.Login
{
    public interface ILoginControlRule
    {
        (bool, string) Check(string user, string ip);

        void Update(LoginStatus status, string user, string pwd, string ip);
    }
}

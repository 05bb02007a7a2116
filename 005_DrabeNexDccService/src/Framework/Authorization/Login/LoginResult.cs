/*
 * Outcome of a login: its status and message, and on success the signed token, the one-time auth
 * token, the session and the account.
 */
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Authorization.Login
{
    public class LoginResult
    {
        public LoginStatus LoginStatus { get; set; }
        public string Message { get; set; } = "";
        public string Token { get; set; } = "";
        public string AuthToken { get; set; } = "";
        public Session Session { get; set; }
        public Sys_User UserInfo { get; set; }
    }
}

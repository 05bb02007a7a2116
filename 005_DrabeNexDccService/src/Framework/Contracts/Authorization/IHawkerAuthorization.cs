/*
 * The authorization a kernel signs users in with: password, user-id and third-party logins,
 * sessions carried in tokens, login validators, role and resource lookups, and request signatures.
 */
using DrabeNex.DccService.Framework.Authorization;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Authorization.Login;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Contracts.Authorization
{
    public interface IHawkerAuthorization
    {
        /// <summary>
        /// It receives the same cache and database factory pair that the service and component
        /// finders' Configurate take.
        /// </summary>
        void Configurate(RedisProviderFactory factory, UnionDBFactory dbFactory);

        ILoginValidator GetLoginValidator(LoginValidatorType lvType);

        Session GetSessionByAuthToken(string authToken);

        string EncryptSession(Session session);

        /// <summary>
        /// It returns a yes/no verdict built from the security key, timestamp, token, a supplied
        /// md5 value and any extra keys passed through params. AuthorizeRender takes the same kinds
        /// of input but returns a string.
        /// </summary>
        bool AuthorizeRequest(string appSecurityKey, string timestamp, string token, string md5, params string[] keys);

        string AuthorizeRender(string authKey, string timestamp, string token, params string[] keys);

        List<Sys_Role> GetUserRoles(string userId);

        Session GetSession(string jwtoken);

        List<string> AuthorizeResources(string userId);

        /// <summary>
        /// All three login methods take the caller's ip and an HttpRequestAnalysiser and return a
        /// LoginResult. Their timeout is nullable and may be left out.
        /// </summary>
        LoginResult Login(string username, string password, string ip, HttpRequestAnalysiser ser, int? timeout = null);

        LoginResult LoginByUserId(string userId, string ip, HttpRequestAnalysiser ser, int? timeout = null);

        /// <summary>
        /// thirdPartyType is "wx" when the caller gives none.
        /// </summary>
        LoginResult ThirdPartyLogin(string username, string openId, string ip, HttpRequestAnalysiser ser, string thirdPartyType = "wx", int? timeout = null);

        void AbandonSession(string userid, string clientId);

        /// <summary>
        /// It takes the same optional timeout as the login methods and reports the outcome as a
        /// bool.
        /// </summary>
        bool SetSession(Session upSession, int? timeout = null);

        /// <summary>
        /// It takes paging info, a keyword and a list of int status values.
        /// </summary>
        List<Session> PageSessionList(PageInfo pi, string kw, List<int> statusList);

        string GetAuthoToken(string userId);
    }
}

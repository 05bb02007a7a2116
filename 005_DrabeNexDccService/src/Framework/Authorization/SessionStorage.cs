/*
 * Keeps signed-in sessions in the cache. Each session is stored in the hash SESSION_LIST under
 * "<userId>_<clientId>"; each user's current auth token under SESSION_USER_AUTHTOKEN_<userId>, and
 * the session again under SESSION_AUTHTOKEN_<authToken>, where GetSessionByAuthToken exchanges the
 * auth token for it once.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;

namespace DrabeNex.DccService.Framework.Authorization
{
    public class SessionStorage
    {
        private const string SessionListKey = "SESSION_LIST";
        private const string UserAuthTokenTemplate = "SESSION_USER_AUTHTOKEN_{0}";
        private readonly RedisProviderFactory _factory;

        public SessionStorage(RedisProviderFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// The timeout is in minutes, and setting the key again replaces the user's earlier token.
        /// </summary>
        public void SetAuthToken(string userId, string authToken, int timeout)
        {
            _factory.Context.StringSet(string.Format(UserAuthTokenTemplate, userId), authToken, TimeSpan.FromMinutes(timeout));
        }

        public string GetAuthToken(string userId)
        {
            return _factory.Context.StringGet(string.Format(UserAuthTokenTemplate, userId));
        }

        public void SetSession(Session session)
        {
            // The field is "<userId>_<clientId>", so each client of a user has its own entry, and
            // saving the same pair again overwrites it.
            _factory.Context.HashSet(SessionListKey, session.UserId + "_" + session.ClientId, session);
            // The session is copied under the auth-token key only while the user has a current
            // token; a Timeout of 0 or less gives that copy no expiry.
            var authToken = GetAuthToken(session.UserId);
            if (!string.IsNullOrEmpty(authToken))
            {
                _factory.Context.StringSet(string.Format(ConstDefined.AuthTokenCacheKeyTemplate, authToken), session,
                    session.Timeout > 0 ? TimeSpan.FromMinutes(session.Timeout) : null);
            }
        }

        public void AbandonSession(string userId, string clientId)
        {
            // Only the SESSION_LIST entry is removed; any copy under an auth-token key stays until
            // it expires.
            _factory.Context.HashDelete(SessionListKey, userId + "_" + clientId);
        }

        public List<Session> PageSessionList(PageInfo pi, string kw, List<int> status)
        {
            // Null and invalid sessions are dropped; kw is a case-sensitive substring of Username
            // or DisplayName; a null or empty status list keeps every status; newest Time comes
            // first.
            var sessions = _factory.Context.HashValues<Session>(SessionListKey)
                .Where(s => s != null && s.IValid())
                .Where(s => string.IsNullOrEmpty(kw) || (s.Username ?? "").Contains(kw) || (s.DisplayName ?? "").Contains(kw))
                .Where(s => status == null || status.Count == 0 || status.Contains(s.Status))
                .OrderByDescending(s => s.Time)
                .ToList();
            // Total counts every filtered session before paging.
            pi.Total = sessions.Count;
            // PageIndex is 1-based and values below 1 act as page 1, so PageIndex 3 with PageSize
            // 20 skips 40 and returns at most 20.
            return sessions.Skip(Math.Max(0, pi.PageIndex - 1) * pi.PageSize).Take(pi.PageSize).ToList();
        }
    }
}

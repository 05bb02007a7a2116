/*
 * Cache key format templates whose {0} takes a value; for example, "abc" gives "AuthorizeRes_abc".
 */
namespace DrabeNex.DccService.Framework.Authorization
{
    public class ConstDefined
    {
        public const string AuthTokenCacheKeyTemplate = "SESSION_AUTHTOKEN_{0}";
        public const string AuthorizeResourcesTemplate = "AuthorizeRes_{0}";
    }
}

/*
 * Exception thrown by the Redis session code when configuration or connection settings are
 * missing.
 */
namespace DrabeNex.DccService.Framework.Connector.RedisLite
{
    public class RedisException : Exception
    {
        public RedisException(string message) : base(message) { }
        public RedisException(string message, Exception inner) : base(message, inner) { }
    }
}

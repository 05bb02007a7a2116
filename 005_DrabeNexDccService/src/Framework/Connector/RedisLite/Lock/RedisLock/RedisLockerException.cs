/*
 * Exception thrown by the Redis locker when the lock settings are invalid or the lock cannot be
 * taken.
 */
namespace DrabeNex.DccService.Framework.Connector.RedisLite.Lock.RedisLock
{
    /// <summary>
    /// Redis分布式锁异常
    /// </summary>
    public class RedisLockerException : Exception
    {
        public RedisLockerException(string message) : base(message) { }
        public RedisLockerException(string message, Exception inner) : base(message, inner) { }
    }
}

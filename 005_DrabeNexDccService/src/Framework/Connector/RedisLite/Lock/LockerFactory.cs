/*
 * Returns a new Redis-based ILocker for the given configuration on every call; nothing is cached.
 */
using DrabeNex.DccService.Framework.Connector.RedisLite.Lock.RedisLock;

namespace DrabeNex.DccService.Framework.Connector.RedisLite.Lock
{
    public class LockerFactory
    {
        public static ILocker Locker(RedisConfig config)
        {
            return new RedisLockerHelper(config);
        }
    }
}

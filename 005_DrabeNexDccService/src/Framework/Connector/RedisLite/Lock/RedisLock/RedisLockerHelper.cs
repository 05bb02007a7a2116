/*
 * Runs a caller's action under a named Redis lock. After checking the name and expiry, it takes
 * the lock through the cache context with a new unique token as the value, runs the action, and
 * in a finally block releases the lock if Redis still holds that token.
 */
using DrabeNex.DccCore.Logs;
using StackExchange.Redis;
using DrabeNex.DccService.Framework.Contracts;
using MongoDB.Bson;

namespace DrabeNex.DccService.Framework.Connector.RedisLite.Lock.RedisLock
{
    public class RedisLockerHelper : ILocker
    {
        private readonly RedisConfig _config;
        public RedisLockerHelper(RedisConfig config)
        {
            _config = config;
        }

        /// <summary>
        /// 加锁并执行操作
        /// </summary>
        /// <typeparam name="Tin1"></typeparam>
        /// <param name="operationFunction">加锁执行的方法</param>
        /// <param name="arg1">方法传入输入参数</param>
        /// <param name="lockConfig">锁配置</param>
        public void LockOperation<Tin1>(Action<Tin1> operationFunction, Tin1 arg1, LockerConfig lockConfig)
        {
            // A null lockConfig is rejected here as well, because the null-conditional read yields
            // a null name.
            if (string.IsNullOrEmpty(lockConfig?.lockName))
            {
                throw new RedisLockerException("锁名称不能为空");
            }
            else if (!lockConfig.lockExpireTime.HasValue || lockConfig.lockExpireTime <= 0)
            {
                // A null lockExpireTime is rejected here too, before the .Value read below.
                throw new RedisLockerException("锁过期时间必须大于0");
            }

            string requestId = Guid.NewGuid().ToString();
            using (var factory = new RedisProviderFactory(_config, -1))
            {
                //1.尝试获取锁
                var provider = factory.Context;
                // No wait or retry: if the lock is held, the action never runs.
                if (!provider.LockTake(lockConfig.lockName, requestId, TimeSpan.FromSeconds(lockConfig.lockExpireTime.Value)))
                {
                    LogHelper.Error($"无法获取锁：{lockConfig.lockName}");
                    throw new RedisLockerException($"无法获取锁：{lockConfig.lockName}");
                }

                try
                {
                    //操作
                    operationFunction(arg1);
                }
                finally
                {
                    //3.释放锁
                    if (provider.StringGet(lockConfig.lockName) == requestId)
                    {
                        provider.LockRelease(lockConfig.lockName, requestId);
                    }
                }
            }
        }
    }
}

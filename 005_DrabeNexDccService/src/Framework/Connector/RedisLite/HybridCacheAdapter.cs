/*
 * Routes every ICached call to one of two stores: a RedisContextAdapter (remote) or a
 * MemoryCacheContextAdapter (memory), both built from the same config. Each public method first
 * calls GetActiveCache, which may probe the remote store and update the shared _redisAvailable
 * flag, and that flag decides which store serves the call. The string and hash methods wrap the
 * routed call in try/catch and, on any exception, log a warning and repeat the same call on the
 * memory store. The list, set, sorted set, key, lock, pub/sub and infrastructure methods pass
 * straight through, so their exceptions reach the caller. The two stores hold separate data, so
 * what a read returns depends on which store was active when the data was written.
 */
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccCore.Logs;
using StackExchange.Redis;
using System.Collections.Concurrent;

namespace DrabeNex.DccService.Framework.Connector.RedisLite
{
    /// <summary>
    /// 混合缓存适配器 - Redis 失败时自动切换到内存缓存
    /// </summary>
    public class HybridCacheAdapter : ICached
    {
        private readonly RedisConfig _config;
        /// <summary>
        /// Primary store, chosen whenever the latest probe left _redisAvailable true.
        /// </summary>
        private readonly ICached _redisCache;
        /// <summary>
        /// Fallback store. It is used while the flag is false and as the second attempt in every
        /// catch block of the string and hash methods. It keeps its own data, apart from
        /// _redisCache.
        /// </summary>
        private readonly ICached _memoryCache;
        /// <summary>
        /// Routing flag, read by GetActiveCache and written only by CheckRedisHealth. It starts
        /// false, which guarantees that the probe in the constructor runs instead of being skipped
        /// by the throttle.
        /// </summary>
        private bool _redisAvailable;
        /// <summary>
        /// MinValue makes the first elapsed-time test very large, but the first probe would run
        /// anyway because the flag also starts false.
        /// </summary>
        private DateTime _lastHealthCheck = DateTime.MinValue;
        /// <summary>
        /// Minimum gap between probes while the remote store counts as available. It is fixed here
        /// and not read from the config.
        /// </summary>
        private readonly TimeSpan _healthCheckInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Builds both stores up front and probes once, so the flag already reflects the remote
        /// store before the first call. If that probe throws, the constructor still completes after
        /// logging a warning, and the instance starts out routing to the memory store.
        /// </summary>
        public HybridCacheAdapter(RedisConfig config)
        {
            _config = config;
            _redisCache = new RedisContextAdapter(config);
            _memoryCache = new MemoryCacheContextAdapter(config);
            
            // 初始健康检查
            CheckRedisHealth();
        }

        /// <summary>
        /// 检查 Redis 健康状态
        /// </summary>
        private void CheckRedisHealth()
        {
            // The 30-second throttle applies only while the remote store is marked available.
            // Example: a probe succeeds at t=0s, a call at t=20s returns here without probing, and
            // a call at t=31s probes again. Once the flag is false this test fails on every call,
            // so each call probes until one succeeds, and routing returns to the remote store on
            // the first call after it recovers.
            if (DateTime.Now - _lastHealthCheck < _healthCheckInterval && _redisAvailable)
                return;

            // The store counts as available only if both the read and the write complete without
            // throwing. Neither the value read nor the bool returned by the write is inspected.
            try
            {
                _redisCache.StringGet("__health_check__");
                // The probe entry is given a 5-second expiry, so the write step does not leave a
                // long-lived key in the remote store.
                _redisCache.StringSet("__health_check__", "ok", TimeSpan.FromSeconds(5));
                _redisAvailable = true;
            }
            catch (Exception ex)
            {
                // Any exception type counts as a failure. Only this probe sets the flag to false.
                // An exception in a regular operation falls back for that one call but leaves the
                // flag unchanged, so later calls keep going to the remote store until a probe
                // fails.
                _redisAvailable = false;
                LogHelper.Warn($"Redis 健康检查失败，切换到内存缓存。错误：{ex.Message}");
            }
            finally
            {
                // Set in finally so the time is recorded after both success and failure. Because
                // the throttle test also needs the flag to be true, a stamp written after a failed
                // probe does not hold off the next probe.
                _lastHealthCheck = DateTime.Now;
            }
        }

        /// <summary>
        /// Called at the start of every routed operation, so any public call can first cost a probe
        /// of two remote round trips. That happens at most once per 30 seconds while the remote
        /// store is available, and on every call while it is not.
        /// </summary>
        private ICached GetActiveCache()
        {
            CheckRedisHealth();
            return _redisAvailable ? _redisCache : _memoryCache;
        }

        private ICached GetOtherCache(ICached active)
        {
            return ReferenceEquals(active, _redisCache) ? _memoryCache : _redisCache;
        }

        /// <summary>
        /// Runs the action on the store that is not active; a failure there is only logged.
        /// </summary>
        private void OnOtherCache(ICached active, string name, Action<ICached> action)
        {
            try
            {
                action(GetOtherCache(active));
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"{name} 失败：{ex.Message}");
            }
        }

        /// <summary>
        /// 根据Key存储对象
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        /// <param name="expiry">过期时间</param>
        /// <returns></returns>
        public bool StringSet(string key, string value, TimeSpan? expiry = null)
        {
            // Every string and hash method below follows this pattern: route by the flag, and on
            // any exception log it and send the same arguments to the memory store. If the memory
            // store was already the active one, the catch sends the call to it a second time, and
            // an exception from that second attempt reaches the caller.
            try
            {
                return GetActiveCache().StringSet(key, value, expiry);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringSet 操作失败：{ex.Message}");
                // The value lands only in the memory store. Once a probe succeeds again, reads go
                // back to the remote store and will not see this value unless it was also written
                // there.
                return _memoryCache.StringSet(key, value, expiry);
            }
        }

        /// <summary>
        /// 根据Key存储对象
        /// </summary>
        /// <param name="keyValues">Key与Value</param>
        /// <returns></returns>
        public bool StringSet(List<KeyValuePair<RedisKey, RedisValue>> keyValues)
        {
            try
            {
                // The whole list goes to a single store. On an exception the full list is replayed
                // on the memory store, not just the pairs that were left unwritten.
                return GetActiveCache().StringSet(keyValues);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringSet 批量操作失败：{ex.Message}");
                return _memoryCache.StringSet(keyValues);
            }
        }

        /// <summary>
        /// 根据Key存储对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">Key</param>
        /// <param name="obj">Value</param>
        /// <returns></returns>
        public bool StringSet<T>(string key, T obj, TimeSpan? expiry = null)
        {
            try
            {
                // obj is passed through as the generic value, and the chosen store decides how it
                // is serialised.
                return GetActiveCache().StringSet(key, obj, expiry);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringSet<T> 操作失败：{ex.Message}");
                return _memoryCache.StringSet(key, obj, expiry);
            }
        }

        /// <summary>
        /// 根据Key获取对象
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public string StringGet(string key)
        {
            try
            {
                // A read that throws on the remote store is answered from the memory store. That
                // store only holds values written to it during fallback, so the answer can be a
                // miss even when the remote store has the key.
                return GetActiveCache().StringGet(key);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringGet 操作失败，尝试从内存缓存读取：{ex.Message}");
                return _memoryCache.StringGet(key);
            }
        }

        /// <summary>
        /// 根据Key获取对象
        /// </summary>
        /// <param name="listKey">Key</param>
        /// <returns></returns>
        public RedisValue[] StringGet(List<string> listKey)
        {
            try
            {
                // The array comes straight from whichever store answered, so its length and order
                // follow that store's handling of listKey.
                return GetActiveCache().StringGet(listKey);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringGet 批量操作失败：{ex.Message}");
                return _memoryCache.StringGet(listKey);
            }
        }

        /// <summary>
        /// 根据Key获取对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public T StringGet<T>(string key)
        {
            try
            {
                // The conversion to T happens inside the chosen store. If that conversion throws
                // on the remote path, it also lands in the catch and the read is retried on the
                // memory store.
                return GetActiveCache().StringGet<T>(key);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringGet<T> 操作失败：{ex.Message}");
                return _memoryCache.StringGet<T>(key);
            }
        }

        /// <summary>
        /// 为数字增长val
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="val">可以为负</param>
        /// <returns>增长后的值</returns>
        public double StringIncrement(string key, double val = 1)
        {
            try
            {
                // The two stores keep independent counters. Example: the remote counter is 10 and
                // the memory counter is 3. An increment of 1 that throws remotely falls back and
                // returns 4, while the remote value stays 10.
                return GetActiveCache().StringIncrement(key, val);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringIncrement 操作失败：{ex.Message}");
                return _memoryCache.StringIncrement(key, val);
            }
        }

        /// <summary>
        /// 为数字减少val
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="val">可以为负，返回值：相应减少后的结果</param>
        /// <returns>减少后的值</returns>
        public double StringDecrement(string key, double val = 1)
        {
            try
            {
                // val is forwarded unchanged, so a negative val reaches the store as is; how the
                // sign is applied is up to that store.
                return GetActiveCache().StringDecrement(key, val);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringDecrement 操作失败：{ex.Message}");
                return _memoryCache.StringDecrement(key, val);
            }
        }

        /// <summary>
        /// 根据Key存储对象
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        /// <returns></returns>
        public async Task<bool> StringSetAsync(string key, string value, TimeSpan? expiry = null)
        {
            try
            {
                // The await sits inside the try, so the catch sees both an exception thrown while
                // starting the call and a task that faults later.
                return await GetActiveCache().StringSetAsync(key, value, expiry);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringSetAsync 操作失败：{ex.Message}");
                // The fallback is awaited as well, so an exception from it surfaces to the caller
                // as a faulted task from this method.
                return await _memoryCache.StringSetAsync(key, value, expiry);
            }
        }

        /// <summary>
        /// 根据Key存储对象
        /// </summary>
        /// <param name="keyValues">Key与Value</param>
        /// <returns></returns>
        public async Task<bool> StringSetAsync(List<KeyValuePair<RedisKey, RedisValue>> keyValues)
        {
            try
            {
                // As with the synchronous batch write, a failure replays the whole list on the
                // memory store.
                return await GetActiveCache().StringSetAsync(keyValues);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringSetAsync 批量操作失败：{ex.Message}");
                return await _memoryCache.StringSetAsync(keyValues);
            }
        }

        /// <summary>
        /// 根据Key存储对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">Key</param>
        /// <param name="obj">Value</param>
        /// <returns></returns>
        public async Task<bool> StringSetAsync<T>(string key, T obj, TimeSpan? expiry = null)
        {
            try
            {
                return await GetActiveCache().StringSetAsync<T>(key, obj, expiry);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringSetAsync<T> 操作失败：{ex.Message}");
                return await _memoryCache.StringSetAsync<T>(key, obj, expiry);
            }
        }

        /// <summary>
        /// 根据Key获取对象
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public async Task<string> StringGetAsync(string key)
        {
            try
            {
                // Like the synchronous read, the fallback can only return values that were written
                // to the memory store.
                return await GetActiveCache().StringGetAsync(key);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringGetAsync 操作失败：{ex.Message}");
                return await _memoryCache.StringGetAsync(key);
            }
        }

        /// <summary>
        /// 根据Key获取对象
        /// </summary>
        /// <param name="listKey">Key</param>
        /// <returns></returns>
        public async Task<RedisValue[]> StringGetAsync(List<string> listKey)
        {
            try
            {
                return await GetActiveCache().StringGetAsync(listKey);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringGetAsync 批量操作失败：{ex.Message}");
                return await _memoryCache.StringGetAsync(listKey);
            }
        }

        /// <summary>
        /// 根据Key获取对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public async Task<T> StringGetAsync<T>(string key)
        {
            try
            {
                // The conversion to T happens in the chosen store, and a fault during it is caught
                // here like a connection failure.
                return await GetActiveCache().StringGetAsync<T>(key);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringGetAsync<T> 操作失败：{ex.Message}");
                return await _memoryCache.StringGetAsync<T>(key);
            }
        }

        /// <summary>
        /// 为数字增长val
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="val">可以为负，返回值：增长后的值</param>
        /// <returns>增长后的值</returns>
        public async Task<double> StringIncrementAsync(string key, double val = 1)
        {
            try
            {
                // Same split-counter behaviour as StringIncrement: a fallback result reflects only
                // the memory store's counter.
                return await GetActiveCache().StringIncrementAsync(key, val);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringIncrementAsync 操作失败：{ex.Message}");
                return await _memoryCache.StringIncrementAsync(key, val);
            }
        }

        /// <summary>
        /// 为数字减少val
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="val">可以为负，返回值：相应减少后的结果</param>
        /// <returns>减少后的值</returns>
        public async Task<double> StringDecrementAsync(string key, double val = 1)
        {
            try
            {
                return await GetActiveCache().StringDecrementAsync(key, val);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"StringDecrementAsync 操作失败：{ex.Message}");
                return await _memoryCache.StringDecrementAsync(key, val);
            }
        }

        /// <summary>
        /// 判断某个数据是否已经被缓存
        /// </summary>
        /// <param name="key">RedisKey</param>
        /// <param name="dataKey">存入Reids中的dataKey</param>
        /// <returns></returns>
        public bool HashExists(string key, string dataKey)
        {
            try
            {
                // When the memory store answers, only fields written to it count. The result can
                // therefore differ from the remote store's answer for the same key and dataKey.
                return GetActiveCache().HashExists(key, dataKey);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashExists 失败：{ex.Message}");
                return _memoryCache.HashExists(key, dataKey);
            }
        }

        /// <summary>
        /// 存储数据到Redis
        /// </summary>
        /// <typeparam name="T">插入数据的类型</typeparam>
        /// <param name="key">RedisKey</param>
        /// <param name="dataKey">存入Reids中的dataKey</param>
        /// <returns></returns>
        public bool HashSet<T>(string key, string dataKey, T t)
        {
            try
            {
                // The field is written to one store only. The other store's copy of the hash, if
                // any, is not updated.
                return GetActiveCache().HashSet<T>(key, dataKey, t);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashSet 失败：{ex.Message}");
                return _memoryCache.HashSet<T>(key, dataKey, t);
            }
        }

        /// <summary>
        /// 删除Hash中指定的dataKey
        /// </summary>
        /// <param name="key">RedisKey</param>
        /// <returns></returns>
        public bool HashDelete(string key, string dataKey)
        {
            try
            {
                // A delete that falls back removes the field only from the memory store. The
                // remote copy stays, and it is visible again once reads return to the remote
                // store.
                return GetActiveCache().HashDelete(key, dataKey);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashDelete 失败：{ex.Message}");
                return _memoryCache.HashDelete(key, dataKey);
            }
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="key"></param>
        /// <param name="dataKeys"></param>
        /// <returns></returns>
        public long HashDelete(string key, List<RedisValue> dataKeys)
        {
            try
            {
                // The count returned comes from whichever store did the delete. On fallback it
                // counts fields removed from the memory store's copy of the hash.
                return GetActiveCache().HashDelete(key, dataKeys);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashDelete 批量失败：{ex.Message}");
                return _memoryCache.HashDelete(key, dataKeys);
            }
        }

        /// <summary>
        /// 根据dataKey获取数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="dataKey"></param>
        /// <returns></returns>
        public T HashGet<T>(string key, string dataKey)
        {
            try
            {
                return GetActiveCache().HashGet<T>(key, dataKey);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashGet 失败：{ex.Message}");
                return _memoryCache.HashGet<T>(key, dataKey);
            }
        }

        /// <summary>
        /// 为数字增长val
        /// </summary>
        /// <param name="key">RedisKey</param>
        /// <param name="dataKey">存入Redis中的dataKey</param>
        /// <param name="val">可以为负</param>
        /// <returns>增长后的值</returns>
        public double HashIncrement(string key, string dataKey, double val = 1)
        {
            try
            {
                // Counters are kept per hash field, each store separately, as in StringIncrement.
                return GetActiveCache().HashIncrement(key, dataKey, val);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashIncrement 失败：{ex.Message}");
                return _memoryCache.HashIncrement(key, dataKey, val);
            }
        }

        /// <summary>
        /// 为数字减少val
        /// </summary>
        /// <param name="key">RedisKey</param>
        /// <param name="dataKey">存入Redis中的dataKey</param>
        /// <param name="val">可以为负</param>
        /// <returns>减少后的值</returns>
        public double HashDecrement(string key, string dataKey, double val = 1)
        {
            try
            {
                return GetActiveCache().HashDecrement(key, dataKey, val);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashDecrement 失败：{ex.Message}");
                return _memoryCache.HashDecrement(key, dataKey, val);
            }
        }

        /// <summary>
        /// 获取Hash中所有的Key
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">RedisKey</param>
        /// <returns></returns>
        public List<T> HashKeys<T>(string key)
        {
            try
            {
                // On fallback the list holds only the fields present in the memory store's copy of
                // the hash, converted to T by that store.
                return GetActiveCache().HashKeys<T>(key);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashKeys 失败：{ex.Message}");
                return _memoryCache.HashKeys<T>(key);
            }
        }

        /// <summary>
        /// 获取Hash中所有Value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">RedisKey</param>
        /// <returns></returns>
        public List<T> HashValues<T>(string key)
        {
            try
            {
                return GetActiveCache().HashValues<T>(key);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashValues 失败：{ex.Message}");
                return _memoryCache.HashValues<T>(key);
            }
        }

        /// <summary>
        /// 判断某个数据是否已经被缓存
        /// </summary>
        /// <param name="key">RedisKey</param>
        /// <param name="dataKey">存入Reids中的dataKey</param>
        /// <returns></returns>
        public async Task<bool> HashExistsAsync(string key, string dataKey)
        {
            try
            {
                return await GetActiveCache().HashExistsAsync(key, dataKey);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashExistsAsync 失败：{ex.Message}");
                return await _memoryCache.HashExistsAsync(key, dataKey);
            }
        }

        /// <summary>
        /// 存储数据到Redis
        /// </summary>
        /// <typeparam name="T">插入数据的类型</typeparam>
        /// <param name="key">RedisKey</param>
        /// <param name="dataKey">存入Reids中的dataKey</param>
        /// <param name="t">具体数据</param>
        /// <returns></returns>
        public async Task<bool> HashSetAsync<T>(string key, string dataKey, T t)
        {
            try
            {
                // The awaited write goes to one store only, with the same replay-on-memory
                // behaviour as HashSet.
                return await GetActiveCache().HashSetAsync<T>(key, dataKey, t);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashSetAsync 失败：{ex.Message}");
                return await _memoryCache.HashSetAsync<T>(key, dataKey, t);
            }
        }

        /// <summary>
        /// 删除Hash中指定的dataKey
        /// </summary>
        /// <param name="key">RedisKey</param>
        /// <returns></returns>
        public async Task<bool> HashDeleteAsync(string key, string dataKey)
        {
            try
            {
                return await GetActiveCache().HashDeleteAsync(key, dataKey);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashDeleteAsync 失败：{ex.Message}");
                return await _memoryCache.HashDeleteAsync(key, dataKey);
            }
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="key"></param>
        /// <param name="dataKeys"></param>
        /// <returns></returns>
        public async Task<long> HashDeleteAsync(string key, List<RedisValue> dataKeys)
        {
            try
            {
                return await GetActiveCache().HashDeleteAsync(key, dataKeys);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashDeleteAsync 批量失败：{ex.Message}");
                return await _memoryCache.HashDeleteAsync(key, dataKeys);
            }
        }

        /// <summary>
        /// 根据dataKey获取数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">RedisKey</param>
        /// <param name="dataKey">存入Redis中的dataKey</param>
        /// <returns></returns>
        public async Task<T> HashGetAsync<T>(string key, string dataKey)
        {
            try
            {
                return await GetActiveCache().HashGetAsync<T>(key, dataKey);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashGetAsync 失败：{ex.Message}");
                return await _memoryCache.HashGetAsync<T>(key, dataKey);
            }
        }

        /// <summary>
        /// 为数字增长val
        /// </summary>
        /// <param name="key">RedisKey</param>
        /// <param name="dataKey">存入Redis中的dataKey</param>
        /// <param name="val">可以为负</param>
        /// <returns>增长后的值</returns>
        public async Task<double> HashIncrementAsync(string key, string dataKey, double val = 1)
        {
            try
            {
                // Like HashIncrement, the fallback result reflects only the memory store's field
                // value.
                return await GetActiveCache().HashIncrementAsync(key, dataKey, val);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashIncrementAsync 失败：{ex.Message}");
                return await _memoryCache.HashIncrementAsync(key, dataKey, val);
            }
        }

        /// <summary>
        /// 为数字减少val
        /// </summary>
        /// <param name="key">RedisKey</param>
        /// <param name="dataKey">存入Redis中的dataKey</param>
        /// <param name="val">可以为负</param>
        /// <returns>减少后的值</returns>
        public async Task<double> HashDecrementAsync(string key, string dataKey, double val = 1)
        {
            try
            {
                return await GetActiveCache().HashDecrementAsync(key, dataKey, val);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashDecrementAsync 失败：{ex.Message}");
                return await _memoryCache.HashDecrementAsync(key, dataKey, val);
            }
        }

        /// <summary>
        /// 获取Hash中所有的Key
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">RedisKey</param>
        /// <returns></returns>
        public async Task<List<T>> HashKeysAsync<T>(string key)
        {
            try
            {
                // This is the last method with the catch-and-retry fallback; the methods after it
                // are routed without one.
                return await GetActiveCache().HashKeysAsync<T>(key);
            }
            catch (Exception ex)
            {
                LogHelper.Warn($"HashKeysAsync 失败：{ex.Message}");
                return await _memoryCache.HashKeysAsync<T>(key);
            }
        }

        /// <summary>
        /// 移除指定ListId的内部List的值
        /// </summary>
        public void ListRemove<T>(string key, T value)
        {
            // No catch here: an exception from the chosen store reaches the caller and the memory
            // store is not tried. The same holds for every list, set, sorted set, key, lock,
            // pub/sub and infrastructure method below.
            GetActiveCache().ListRemove<T>(key, value);
        }

        /// <summary>
        /// 获取指定key的List
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<T> ListRange<T>(string key)
        {
            // Returns only the list held by the store that is active at call time.
            return GetActiveCache().ListRange<T>(key);
        }

        /// <summary>
        /// 入队
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void ListRightPush<T>(string key, T value)
        {
            // Items pushed stay in the store that was active at push time. After a switch, the pop
            // methods read the other store's list, which does not contain them.
            GetActiveCache().ListRightPush<T>(key, value);
        }

        /// <summary>
        /// 出队
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T ListRightPop<T>(string key)
        {
            return GetActiveCache().ListRightPop<T>(key);
        }

        /// <summary>
        /// 入栈
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void ListLeftPush<T>(string key, T value)
        {
            GetActiveCache().ListLeftPush<T>(key, value);
        }

        /// <summary>
        /// 出栈
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T ListLeftPop<T>(string key)
        {
            return GetActiveCache().ListLeftPop<T>(key);
        }

        /// <summary>
        /// 获取集合中的数量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public long ListLength(string key)
        {
            // Counts only the list in the store that is active at call time.
            return GetActiveCache().ListLength(key);
        }

        /// <summary>
        /// 移除指定ListId的内部List的值
        /// </summary>
        public async Task<long> ListRemoveAsync<T>(string key, T value)
        {
            return await GetActiveCache().ListRemoveAsync<T>(key, value);
        }

        /// <summary>
        /// 获取指定key的List
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<List<T>> ListRangeAsync<T>(string key)
        {
            return await GetActiveCache().ListRangeAsync<T>(key);
        }

        /// <summary>
        /// 入队
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public async Task<long> ListRightPushAsync<T>(string key, T value)
        {
            // The returned long comes from the active store and says nothing about the other
            // store's list.
            return await GetActiveCache().ListRightPushAsync<T>(key, value);
        }

        /// <summary>
        /// 出队
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<T> ListRightPopAsync<T>(string key)
        {
            return await GetActiveCache().ListRightPopAsync<T>(key);
        }

        /// <summary>
        /// 入栈
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public async Task<long> ListLeftPushAsync<T>(string key, T value)
        {
            return await GetActiveCache().ListLeftPushAsync<T>(key, value);
        }

        /// <summary>
        /// 出栈
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<T> ListLeftPopAsync<T>(string key)
        {
            return await GetActiveCache().ListLeftPopAsync<T>(key);
        }

        /// <summary>
        /// 获取集合中的数量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<long> ListLengthAsync(string key)
        {
            return await GetActiveCache().ListLengthAsync(key);
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetAdd(string key, RedisValue value)
        {
            // Returns the active store's answer. A member added during fallback is not present in
            // the remote set.
            return GetActiveCache().SetAdd(key, value);
        }

        /// <summary>
        /// 获取一个key的Set
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public RedisValue[] SetMembers(string key)
        {
            return GetActiveCache().SetMembers(key);
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SortedSetAdd<T>(string key, T value, double score)
        {
            // score is forwarded unchanged; ordering by score is handled by the active store.
            return GetActiveCache().SortedSetAdd<T>(key, value, score);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SortedSetRemove<T>(string key, T value)
        {
            return GetActiveCache().SortedSetRemove<T>(key, value);
        }

        /// <summary>
        /// 获取全部
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<T> SortedSetRangeByRank<T>(string key)
        {
            return GetActiveCache().SortedSetRangeByRank<T>(key);
        }

        /// <summary>
        /// 获取集合中的数量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public long SortedSetLength(string key)
        {
            // Counts only the members of the sorted set in the active store.
            return GetActiveCache().SortedSetLength(key);
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public async Task<bool> SortedSetAddAsync<T>(string key, T value, double score)
        {
            return await GetActiveCache().SortedSetAddAsync<T>(key, value, score);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public async Task<bool> SortedSetRemoveAsync<T>(string key, T value)
        {
            return await GetActiveCache().SortedSetRemoveAsync<T>(key, value);
        }

        /// <summary>
        /// 全部
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<List<T>> SortedSetRangeByRankAsync<T>(string key)
        {
            return await GetActiveCache().SortedSetRangeByRankAsync<T>(key);
        }

        /// <summary>
        /// 获取集合中的数量
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<long> SortedSetLengthAsync(string key)
        {
            return await GetActiveCache().SortedSetLengthAsync(key);
        }

        /// <summary>
        /// 删除单个key
        /// </summary>
        /// <param name="key">redis key</param>
        /// <returns>是否删除成功</returns>
        public bool KeyDelete(string key)
        {
            // Deletes from the active store only. A key with the same name in the other store is
            // left in place.
            return GetActiveCache().KeyDelete(key);
        }

        /// <summary>
        /// 删除多个key
        /// </summary>
        /// <param name="keys">redis key</param>
        /// <returns>成功删除的个数</returns>
        public long KeyDelete(List<string> keys)
        {
            // The returned count covers only keys removed from the active store.
            return GetActiveCache().KeyDelete(keys);
        }

        /// <summary>
        /// 判断某个redis key是否存在
        /// </summary>
        /// <param name="key">redis key</param>
        /// <returns></returns>
        public bool KeyExists(string key)
        {
            return GetActiveCache().KeyExists(key);
        }

        /// <summary>
        /// 重新命名key
        /// </summary>
        /// <param name="key">旧的redis key</param>
        /// <param name="newKey">新的redis key</param>
        /// <returns></returns>
        public bool KeyRename(string key, string newKey)
        {
            // Both names refer to the active store only. The other store keeps any entry under the
            // old name.
            return GetActiveCache().KeyRename(key, newKey);
        }

        /// <summary>
        /// 设置Key的时间
        /// </summary>
        /// <param name="key">redis key</param>
        public bool KeyExpire(string key, TimeSpan? expiry = null)
        {
            // expiry defaults to null and is forwarded unchanged; what null means is decided by
            // the chosen store.
            return GetActiveCache().KeyExpire(key, expiry);
        }

        /// <summary>
        /// 获取锁
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="expireTime"></param>
        /// <returns></returns>
        public bool LockTake(string key, RedisValue value, TimeSpan expireTime)
        {
            // The lock is held in whichever store is active now. The memory store lives inside
            // this process, so a lock taken there is not seen by other processes that use the
            // remote store.
            return GetActiveCache().LockTake(key, value, expireTime);
        }

        /// <summary>
        /// 释放锁
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool LockRelease(string key, RedisValue value)
        {
            // The release goes to the active store and then to the other one, so the lock is
            // released wherever it was taken even if routing switched since LockTake.
            var active = GetActiveCache();
            bool released = active.LockRelease(key, value);
            OnOtherCache(active, "LockRelease", other => released = other.LockRelease(key, value) || released);
            return released;
        }

        /// <summary>
        /// Redis消息订阅
        /// </summary>
        /// <param name="subChannel"></param>
        /// <param name="handler"></param>
        public void Subscribe(string subChannel, Action<RedisChannel, RedisValue> handler = null)
        {
            // The handler is registered with the store that is active at this moment and stays
            // there. A later switch does not move the subscription.
            GetActiveCache().Subscribe(subChannel, handler);
        }

        /// <summary>
        /// Redis消息发布
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="msg"></param>
        public long Publish<T>(string channel, T msg)
        {
            // During fallback the message goes to the memory store, so subscribers registered on
            // the remote store do not receive it.
            return GetActiveCache().Publish<T>(channel, msg);
        }

        /// <summary>
        /// 取消消息订阅
        /// </summary>
        /// <param name="channel"></param>
        public void Unsubscribe(string channel)
        {
            // Sent to the active store and then to the other one, so a subscription made before a
            // switch is removed as well.
            var active = GetActiveCache();
            active.Unsubscribe(channel);
            OnOtherCache(active, "Unsubscribe", other => other.Unsubscribe(channel));
        }

        /// <summary>
        /// 取消所有订阅
        /// </summary>
        public void UnsubscribeAll()
        {
            var active = GetActiveCache();
            active.UnsubscribeAll();
            OnOtherCache(active, "UnsubscribeAll", other => other.UnsubscribeAll());
        }

        /// <summary>
        /// Redis事务
        /// </summary>
        /// <returns></returns>
        public ITransaction CreateTransaction()
        {
            // The transaction object comes from the store that is active now. The caller keeps
            // using that object even if routing changes afterwards.
            return GetActiveCache().CreateTransaction();
        }

        /// <summary>
        /// 清空数据库
        /// </summary>
        public void FlushDatabase()
        {
            // Clears only the active store; the other store keeps all of its data.
            GetActiveCache().FlushDatabase();
        }

        /// <summary>
        /// 获取redis IDatabase
        /// </summary>
        /// <returns></returns>
        public IDatabase GetDatabase()
        {
            // Calls made on the returned object go past this class entirely, so they get neither
            // the routing nor the memory fallback.
            return GetActiveCache().GetDatabase();
        }

        /// <summary>
        /// 获取Redis IServer
        /// </summary>
        /// <param name="hostAndPort"></param>
        /// <returns></returns>
        public IServer GetServer(string hostAndPort)
        {
            // hostAndPort is forwarded as given. Like GetDatabase, the returned object is used
            // outside this class's routing.
            return GetActiveCache().GetServer(hostAndPort);
        }

        /// <summary>
        /// 设置系统前缀区分Key
        /// </summary>
        /// <param name="customKey"></param>
        public void SetSysPrefix(string customKey)
        {
            // Both stores were built on the one RedisConfig, so the prefix set through the active
            // store holds for the other as well.
            GetActiveCache().SetSysPrefix(customKey);
        }
    }
}

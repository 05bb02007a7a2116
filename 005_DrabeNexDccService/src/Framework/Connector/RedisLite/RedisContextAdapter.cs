/*
 * Implements ICached over a Redis server through StackExchange.Redis. The connection comes from a
 * RedisSession configured with the shared config, so adapters with the same connection string
 * share one multiplexer, and every call works on database DbNum. Keys pass through AppendPrefix,
 * as in MemoryCacheContextAdapter. Typed values are stored as JsonHelper text and read back with
 * ToObject<T>. Exceptions are not caught here, so HybridCacheAdapter sees connection failures and
 * can fall back to memory.
 */
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Contracts;
using StackExchange.Redis;

namespace DrabeNex.DccService.Framework.Connector.RedisLite
{
    /// <summary>
    /// Redis缓存实现，与MemoryCacheContextAdapter语义保持一致
    /// </summary>
    public class RedisContextAdapter : ICached
    {
        /// <summary>
        /// Shared with the caller, so SetSysPrefix changes the prefix for everyone holding it.
        /// </summary>
        private readonly RedisConfig _config;
        /// <summary>
        /// Resolves the shared multiplexer on each use, so constructing the adapter never connects.
        /// </summary>
        private readonly RedisSession _session;

        /// <summary>
        /// 根据配置创建Redis缓存
        /// </summary>
        /// <param name="config">Redis配置</param>
        public RedisContextAdapter(RedisConfig config)
        {
            _config = config;
            _session = new RedisSession();
            _session.Configuration(config);
        }

        #region 字符串类型

        /// <summary>
        /// 存储一个字符串Value，expiry为空时不过期
        /// </summary>
        public bool StringSet(string key, string value, TimeSpan? expiry = null)
        {
            return Db.StringSet(AppendPrefix(key), value, expiry, When.Always);
        }

        /// <summary>
        /// 批量存储(不过期，重复的键被覆盖)
        /// </summary>
        public bool StringSet(List<KeyValuePair<RedisKey, RedisValue>> keyValues)
        {
            return Db.StringSet(PrefixPairs(keyValues));
        }

        /// <summary>
        /// 存储一个对象(JSON序列化)
        /// </summary>
        public bool StringSet<T>(string key, T obj, TimeSpan? expiry = null)
        {
            return Db.StringSet(AppendPrefix(key), Serialize(obj), expiry, When.Always);
        }

        /// <summary>
        /// 获取单个key的值，不存在时返回string.Empty
        /// </summary>
        public string StringGet(string key)
        {
            return AsString(Db.StringGet(AppendPrefix(key)));
        }

        /// <summary>
        /// 批量获取，按传入顺序返回，不存在的key为空值
        /// </summary>
        public RedisValue[] StringGet(List<string> listKey)
        {
            return EmptyForMissing(Db.StringGet(PrefixKeys(listKey)));
        }

        /// <summary>
        /// 获取单个key的对象，不存在时返回default(T)
        /// </summary>
        public T StringGet<T>(string key)
        {
            return Deserialize<T>(Db.StringGet(AppendPrefix(key)));
        }

        /// <summary>
        /// 自增并返回增加后的Value(不存在时从0开始)
        /// </summary>
        public double StringIncrement(string key, double val = 1)
        {
            return Db.StringIncrement(AppendPrefix(key), val);
        }

        /// <summary>
        /// 自减并返回自减后的Value(不存在时从0开始)
        /// </summary>
        public double StringDecrement(string key, double val = 1)
        {
            return Db.StringDecrement(AppendPrefix(key), val);
        }

        #endregion

        #region 字符串类型-异步方法

        public Task<bool> StringSetAsync(string key, string value, TimeSpan? expiry = null)
            => Db.StringSetAsync(AppendPrefix(key), value, expiry, When.Always);

        public Task<bool> StringSetAsync(List<KeyValuePair<RedisKey, RedisValue>> keyValues)
            => Db.StringSetAsync(PrefixPairs(keyValues));

        public Task<bool> StringSetAsync<T>(string key, T obj, TimeSpan? expiry = null)
            => Db.StringSetAsync(AppendPrefix(key), Serialize(obj), expiry, When.Always);

        public async Task<string> StringGetAsync(string key)
            => AsString(await Db.StringGetAsync(AppendPrefix(key)));

        public async Task<RedisValue[]> StringGetAsync(List<string> listKey)
            => EmptyForMissing(await Db.StringGetAsync(PrefixKeys(listKey)));

        public async Task<T> StringGetAsync<T>(string key)
            => Deserialize<T>(await Db.StringGetAsync(AppendPrefix(key)));

        public Task<double> StringIncrementAsync(string key, double val = 1)
            => Db.StringIncrementAsync(AppendPrefix(key), val);

        public Task<double> StringDecrementAsync(string key, double val = 1)
            => Db.StringDecrementAsync(AppendPrefix(key), val);

        #endregion

        #region 哈希类型

        /// <summary>
        /// 判断hash中是否存在该字段
        /// </summary>
        public bool HashExists(string key, string dataKey)
        {
            return Db.HashExists(AppendPrefix(key), dataKey);
        }

        /// <summary>
        /// 存储数据到hash表(JSON序列化)，新增或覆盖字段均返回true
        /// </summary>
        public bool HashSet<T>(string key, string dataKey, T t)
        {
            Db.HashSet(AppendPrefix(key), dataKey, Serialize(t));
            return true;
        }

        /// <summary>
        /// 删除hash字段，字段不存在时返回false
        /// </summary>
        public bool HashDelete(string key, string dataKey)
        {
            return Db.HashDelete(AppendPrefix(key), dataKey);
        }

        /// <summary>
        /// 批量删除hash字段，返回实际删除的个数
        /// </summary>
        public long HashDelete(string key, List<RedisValue> dataKeys)
        {
            return Db.HashDelete(AppendPrefix(key), dataKeys.ToArray());
        }

        /// <summary>
        /// 从hash表获取数据，不存在时返回default(T)
        /// </summary>
        public T HashGet<T>(string key, string dataKey)
        {
            return Deserialize<T>(Db.HashGet(AppendPrefix(key), dataKey));
        }

        /// <summary>
        /// hash字段自增并返回增加后的值
        /// </summary>
        public double HashIncrement(string key, string dataKey, double val = 1)
        {
            return Db.HashIncrement(AppendPrefix(key), dataKey, val);
        }

        /// <summary>
        /// hash字段自减并返回减少后的值
        /// </summary>
        public double HashDecrement(string key, string dataKey, double val = 1)
        {
            return Db.HashDecrement(AppendPrefix(key), dataKey, val);
        }

        /// <summary>
        /// 获取hash中所有字段名，转换为T
        /// </summary>
        public List<T> HashKeys<T>(string key)
        {
            return ConvertFieldNames<T>(Db.HashKeys(AppendPrefix(key)));
        }

        /// <summary>
        /// 获取hash中所有值，转换为T
        /// </summary>
        public List<T> HashValues<T>(string key)
        {
            return DeserializeAll<T>(Db.HashValues(AppendPrefix(key)));
        }

        #endregion

        #region 哈希类型-异步方法

        public Task<bool> HashExistsAsync(string key, string dataKey)
            => Db.HashExistsAsync(AppendPrefix(key), dataKey);

        public async Task<bool> HashSetAsync<T>(string key, string dataKey, T t)
        {
            await Db.HashSetAsync(AppendPrefix(key), dataKey, Serialize(t));
            return true;
        }

        public Task<bool> HashDeleteAsync(string key, string dataKey)
            => Db.HashDeleteAsync(AppendPrefix(key), dataKey);

        public Task<long> HashDeleteAsync(string key, List<RedisValue> dataKeys)
            => Db.HashDeleteAsync(AppendPrefix(key), dataKeys.ToArray());

        public async Task<T> HashGetAsync<T>(string key, string dataKey)
            => Deserialize<T>(await Db.HashGetAsync(AppendPrefix(key), dataKey));

        public Task<double> HashIncrementAsync(string key, string dataKey, double val = 1)
            => Db.HashIncrementAsync(AppendPrefix(key), dataKey, val);

        public Task<double> HashDecrementAsync(string key, string dataKey, double val = 1)
            => Db.HashDecrementAsync(AppendPrefix(key), dataKey, val);

        public async Task<List<T>> HashKeysAsync<T>(string key)
            => ConvertFieldNames<T>(await Db.HashKeysAsync(AppendPrefix(key)));

        #endregion

        #region 列表类型

        /// <summary>
        /// 移除列表中所有JSON形式与value相同的元素
        /// </summary>
        public void ListRemove<T>(string key, T value)
        {
            Db.ListRemove(AppendPrefix(key), Serialize(value));
        }

        /// <summary>
        /// 获取整个列表(从头到尾)
        /// </summary>
        public List<T> ListRange<T>(string key)
        {
            return DeserializeAll<T>(Db.ListRange(AppendPrefix(key)));
        }

        /// <summary>
        /// 入队(尾部追加)
        /// </summary>
        public void ListRightPush<T>(string key, T value)
        {
            Db.ListRightPush(AppendPrefix(key), Serialize(value));
        }

        /// <summary>
        /// 从尾部弹出，空列表返回default(T)
        /// </summary>
        public T ListRightPop<T>(string key)
        {
            return Deserialize<T>(Db.ListRightPop(AppendPrefix(key)));
        }

        /// <summary>
        /// 入栈(头部插入)
        /// </summary>
        public void ListLeftPush<T>(string key, T value)
        {
            Db.ListLeftPush(AppendPrefix(key), Serialize(value));
        }

        /// <summary>
        /// 从头部弹出，空列表返回default(T)
        /// </summary>
        public T ListLeftPop<T>(string key)
        {
            return Deserialize<T>(Db.ListLeftPop(AppendPrefix(key)));
        }

        /// <summary>
        /// 获取列表长度，不存在时为0
        /// </summary>
        public long ListLength(string key)
        {
            return Db.ListLength(AppendPrefix(key));
        }

        #endregion

        #region 列表类型-异步方法

        /// <summary>
        /// 返回实际移除的元素个数
        /// </summary>
        public Task<long> ListRemoveAsync<T>(string key, T value)
            => Db.ListRemoveAsync(AppendPrefix(key), Serialize(value));

        public async Task<List<T>> ListRangeAsync<T>(string key)
            => DeserializeAll<T>(await Db.ListRangeAsync(AppendPrefix(key)));

        /// <summary>
        /// 返回入队后的列表长度(ListLeftPushAsync同)
        /// </summary>
        public Task<long> ListRightPushAsync<T>(string key, T value)
            => Db.ListRightPushAsync(AppendPrefix(key), Serialize(value));

        public async Task<T> ListRightPopAsync<T>(string key)
            => Deserialize<T>(await Db.ListRightPopAsync(AppendPrefix(key)));

        public Task<long> ListLeftPushAsync<T>(string key, T value)
            => Db.ListLeftPushAsync(AppendPrefix(key), Serialize(value));

        public async Task<T> ListLeftPopAsync<T>(string key)
            => Deserialize<T>(await Db.ListLeftPopAsync(AppendPrefix(key)));

        public Task<long> ListLengthAsync(string key)
            => Db.ListLengthAsync(AppendPrefix(key));

        #endregion

        #region 锁

        /// <summary>
        /// 获取锁，key已被占用时返回false
        /// </summary>
        public bool LockTake(string key, RedisValue value, TimeSpan expireTime)
        {
            return Db.LockTake(AppendPrefix(key), value, expireTime);
        }

        /// <summary>
        /// 释放锁，只有value与持有者一致时才释放
        /// </summary>
        public bool LockRelease(string key, RedisValue value)
        {
            return Db.LockRelease(AppendPrefix(key), value);
        }

        #endregion

        #region 集合类型

        /// <summary>
        /// 添加成员(原样存储)，已存在的成员也返回true
        /// </summary>
        public bool SetAdd(string key, RedisValue value)
        {
            Db.SetAdd(AppendPrefix(key), value);
            return true;
        }

        /// <summary>
        /// 获取集合全部成员，不存在时为空数组
        /// </summary>
        public RedisValue[] SetMembers(string key)
        {
            return Db.SetMembers(AppendPrefix(key));
        }

        /// <summary>
        /// 清空当前数据库(DbNum)的全部数据
        /// </summary>
        public void FlushDatabase()
        {
            // The client refuses FLUSHDB unless allowAdmin is set, and RedisConfig's connection
            // string never sets it, so the command is sent from a server-side script instead.
            Db.ScriptEvaluate("return redis.call('FLUSHDB')");
        }

        #endregion

        #region 有序集合类型

        /// <summary>
        /// 添加成员(JSON序列化)，已存在时更新分数，均返回true
        /// </summary>
        public bool SortedSetAdd<T>(string key, T value, double score)
        {
            Db.SortedSetAdd(AppendPrefix(key), Serialize(value), score);
            return true;
        }

        /// <summary>
        /// 删除成员，不存在时返回false
        /// </summary>
        public bool SortedSetRemove<T>(string key, T value)
        {
            return Db.SortedSetRemove(AppendPrefix(key), Serialize(value));
        }

        /// <summary>
        /// 按分数从低到高获取全部成员
        /// </summary>
        public List<T> SortedSetRangeByRank<T>(string key)
        {
            return DeserializeAll<T>(Db.SortedSetRangeByRank(AppendPrefix(key)));
        }

        /// <summary>
        /// 获取有序集合成员数量
        /// </summary>
        public long SortedSetLength(string key)
        {
            return Db.SortedSetLength(AppendPrefix(key));
        }

        #endregion

        #region 有序集合-异步操作

        public async Task<bool> SortedSetAddAsync<T>(string key, T value, double score)
        {
            await Db.SortedSetAddAsync(AppendPrefix(key), Serialize(value), score);
            return true;
        }

        public Task<bool> SortedSetRemoveAsync<T>(string key, T value)
            => Db.SortedSetRemoveAsync(AppendPrefix(key), Serialize(value));

        public async Task<List<T>> SortedSetRangeByRankAsync<T>(string key)
            => DeserializeAll<T>(await Db.SortedSetRangeByRankAsync(AppendPrefix(key)));

        public Task<long> SortedSetLengthAsync(string key)
            => Db.SortedSetLengthAsync(AppendPrefix(key));

        #endregion

        #region 通用通配

        /// <summary>
        /// 删除单个key，key不存在时返回false
        /// </summary>
        public bool KeyDelete(string key)
        {
            return Db.KeyDelete(AppendPrefix(key));
        }

        /// <summary>
        /// 批量删除key，返回实际删除的个数
        /// </summary>
        public long KeyDelete(List<string> keys)
        {
            return Db.KeyDelete(PrefixKeys(keys));
        }

        /// <summary>
        /// 判断key是否存在
        /// </summary>
        public bool KeyExists(string key)
        {
            return Db.KeyExists(AppendPrefix(key));
        }

        /// <summary>
        /// 重命名key(覆盖newKey)，旧key不存在时返回false
        /// </summary>
        public bool KeyRename(string key, string newKey)
        {
            var db = Db;
            var oldKey = AppendPrefix(key);
            // RENAME answers a missing key with an error; the memory adapter reports false.
            if (!db.KeyExists(oldKey))
            {
                return false;
            }
            return db.KeyRename(oldKey, AppendPrefix(newKey));
        }

        /// <summary>
        /// 设置过期时间(从现在起算)；expiry为空时不做修改，仅返回key是否存在
        /// </summary>
        public bool KeyExpire(string key, TimeSpan? expiry = null)
        {
            // A null expiry would send PERSIST; the memory adapter leaves the entry unchanged.
            if (!expiry.HasValue)
            {
                return Db.KeyExists(AppendPrefix(key));
            }
            return Db.KeyExpire(AppendPrefix(key), expiry);
        }

        #endregion

        #region 发布订阅

        /// <summary>
        /// 订阅频道(频道名不加前缀)
        /// </summary>
        public void Subscribe(string subChannel, Action<RedisChannel, RedisValue> handler = null)
        {
            _session.Instance.GetSubscriber().Subscribe(RedisChannel.Literal(subChannel), handler);
        }

        /// <summary>
        /// 发布消息(JSON序列化)，返回收到消息的订阅者数量
        /// </summary>
        public long Publish<T>(string channel, T msg)
        {
            return _session.Instance.GetSubscriber().Publish(RedisChannel.Literal(channel), Serialize(msg));
        }

        /// <summary>
        /// 取消该频道的全部订阅
        /// </summary>
        public void Unsubscribe(string channel)
        {
            _session.Instance.GetSubscriber().Unsubscribe(RedisChannel.Literal(channel));
        }

        /// <summary>
        /// 取消当前连接上的全部订阅
        /// </summary>
        public void UnsubscribeAll()
        {
            _session.Instance.GetSubscriber().UnsubscribeAll();
        }

        #endregion

        /// <summary>
        /// 创建事务(作用于DbNum数据库，命令中的key不会自动加前缀)
        /// </summary>
        public ITransaction CreateTransaction()
        {
            return Db.CreateTransaction();
        }

        /// <summary>
        /// 获取DbNum对应的IDatabase
        /// </summary>
        public IDatabase GetDatabase()
        {
            return Db;
        }

        /// <summary>
        /// 获取指定地址的IServer
        /// </summary>
        public IServer GetServer(string hostAndPort)
        {
            return _session.Instance.GetServer(hostAndPort);
        }

        /// <summary>
        /// 设置系统环境前缀(影响之后所有的key)
        /// </summary>
        public void SetSysPrefix(string customKey)
        {
            _config.Prefix = customKey;
        }

        #region 内部方法

        private IDatabase Db => _session.Instance.GetDatabase(_config.DbNum);

        /// <summary>
        /// Joins prefix and key with no separator, exactly as the memory adapter does.
        /// </summary>
        private string AppendPrefix(string oldKey)
        {
            return _config.Prefix + oldKey;
        }

        private RedisKey[] PrefixKeys(List<string> keys)
        {
            return keys.Select(k => (RedisKey)AppendPrefix(k)).ToArray();
        }

        private KeyValuePair<RedisKey, RedisValue>[] PrefixPairs(List<KeyValuePair<RedisKey, RedisValue>> keyValues)
        {
            return keyValues
                .Select(kv => new KeyValuePair<RedisKey, RedisValue>(AppendPrefix(kv.Key.ToString()), kv.Value))
                .ToArray();
        }

        private static string AsString(RedisValue value)
        {
            return value.IsNull ? string.Empty : value.ToString();
        }

        private static RedisValue[] EmptyForMissing(RedisValue[] values)
        {
            return values.Select(v => v.IsNull ? RedisValue.EmptyString : v).ToArray();
        }

        private static RedisValue Serialize<T>(T obj)
        {
            return JsonHelper.ToJson(obj);
        }

        /// <summary>
        /// Missing or empty values give default(T). Text that is not JSON, such as a plain
        /// StringSet value or a counter, still comes back as is when T is string.
        /// </summary>
        private static T Deserialize<T>(RedisValue value)
        {
            if (value.IsNullOrEmpty)
            {
                return default(T)!;
            }
            var text = value.ToString();
            var result = JsonHelper.ToObject<T>(text);
            if (result == null && typeof(T) == typeof(string))
            {
                return (T)(object)text;
            }
            return result!;
        }

        private static List<T> DeserializeAll<T>(RedisValue[] values)
        {
            return values.Select(Deserialize<T>).ToList();
        }

        /// <summary>
        /// Field names are plain text; they take the same ToJson/ToObject round trip as in the
        /// memory adapter, so HashKeys&lt;int&gt; reads field "5" as 5.
        /// </summary>
        private static List<T> ConvertFieldNames<T>(RedisValue[] fields)
        {
            return fields.Select(f => JsonHelper.ToObject<T>(JsonHelper.ToJson(f.ToString()))!).ToList();
        }

        #endregion
    }
}

/*
 * Keeps cache data inside the process in two stores. Plain values and counters go into an
 * IMemoryCache. Hashes, lists, sets and score-ordered collections live as mutable .NET collections
 * in a concurrent dictionary that uses the same prefixed names. Every public call first passes its
 * key through AppendPrefix, so the prefix in the shared config decides which entries a call
 * reaches. Structure operations check the runtime type stored under a key and treat a key of
 * another kind as absent. One static lock guards changes to the inner collections, and each async
 * method only runs its synchronous twin on the thread pool.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Contracts;
using StackExchange.Redis;
using System.Collections.Concurrent;
using System.Text.Json;

namespace DrabeNex.DccService.Framework.Connector.RedisLite
{
    /// <summary>
    /// Implements ICached so it can stand in for the server-backed cache. Nearly every method
    /// catches all exceptions and returns a neutral value instead of throwing: false, 0, an empty
    /// string or collection, or default(T).
    /// </summary>
    public class MemoryCacheContextAdapter : ICached
    {
        /// <summary>
        /// Prefix is read on every key lookup and rewritten by SetSysPrefix. Because SetSysPrefix
        /// assigns through this readonly field, the config is a reference type, so anyone holding
        /// the same instance sees the change.
        /// </summary>
        private readonly RedisConfig _config;
        /// <summary>
        /// Holds strings, typed objects, counters and lock entries. This is the only store whose
        /// entries can expire. Static, so the process has one cache, as it has one Redis in Redis mode.
        /// </summary>
        private static readonly IMemoryCache _cache = new MemoryCache(new MemoryCacheOptions());
        /// <summary>
        /// Maps a prefixed key to a Dictionary&lt;string, object&gt; (hash), a List&lt;object&gt;
        /// (list), a HashSet&lt;string&gt; (set) or a SortedDictionary&lt;double, object&gt;
        /// (sorted set). Entries here never expire; they leave only through KeyDelete, KeyRename or
        /// FlushDatabase.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> _complexStructures = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// Static, so every adapter instance shares this one lock. It serializes inner-collection
        /// edits and lock take and release across all keys.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// Every adapter works on the process's one cache and structure store, so entries one
        /// factory's adapter writes are seen and deleted through any other's.
        /// </summary>
        public MemoryCacheContextAdapter(RedisConfig config)
        {
            _config = config;
        }

        #region 同步方法实现

        /// <summary>
        /// With an expiry, the entry is removed that long after this call. Without one, it stays
        /// until it is deleted or overwritten. Any exception is swallowed and reported as false.
        /// </summary>
        public bool StringSet(string key, string value, TimeSpan? expiry = null)
        {
            try
            {
                key = AppendPrefix(key);
                if (expiry.HasValue)
                {
                    _cache.Set(key, value, expiry.Value);
                }
                else
                {
                    _cache.Set(key, value);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes each pair without expiry, one at a time. If a later pair throws, the earlier
        /// pairs stay written and the call returns false.
        /// </summary>
        public bool StringSet(List<KeyValuePair<RedisKey, RedisValue>> keyValues)
        {
            try
            {
                foreach (var item in keyValues)
                {
                    var key = AppendPrefix(item.Key.ToString());
                    _cache.Set(key, item.Value.ToString());
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps obj as given rather than converting it to text. It shares the key space with the
        /// string overload, so a later StringSet on the same key replaces it.
        /// </summary>
        public bool StringSet<T>(string key, T obj, TimeSpan? expiry = null)
        {
            try
            {
                key = AppendPrefix(key);
                if (expiry.HasValue)
                {
                    _cache.Set(key, obj, expiry.Value);
                }
                else
                {
                    _cache.Set(key, obj);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// A missing key and a stored empty string both come back as string.Empty, so the result
        /// cannot tell them apart.
        /// </summary>
        public string StringGet(string key)
        {
            try
            {
                key = AppendPrefix(key);
                var result = _cache.Get<string>(key);
                return result ?? string.Empty;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns one value per requested key, in the same order; missing keys yield empty values.
        /// For example, keys [a, b] with only a set give [value of a, empty]. Any failure returns
        /// an empty array rather than a partial one.
        /// </summary>
        public RedisValue[] StringGet(List<string> listKey)
        {
            try
            {
                var results = new List<RedisValue>();
                foreach (var key in listKey)
                {
                    var prefixedKey = AppendPrefix(key);
                    var value = _cache.Get<string>(prefixedKey) ?? string.Empty;
                    results.Add(new RedisValue(value));
                }
                return results.ToArray();
            }
            catch (Exception ex)
            {
                return Array.Empty<RedisValue>();
            }
        }

        /// <summary>
        /// A missing key returns default(T): null for reference types, 0 for numbers.
        /// </summary>
        public T StringGet<T>(string key)
        {
            try
            {
                key = AppendPrefix(key);
                var result = _cache.Get<T>(key);
                return result ?? default(T)!;
            }
            catch (Exception ex)
            {
                return default(T)!;
            }
        }

        /// <summary>
        /// Reads the current double, treats a missing key as 0, and writes the sum back. Example: a
        /// missing key with val 2 becomes 2, and a second call with val 0.5 gives 2.5. The rewrite
        /// sets no expiry, so any expiry on the old entry is dropped.
        /// </summary>
        public double StringIncrement(string key, double val = 1)
        {
            try
            {
                key = AppendPrefix(key);
                lock (_lockObject)
                {
                    var currentValue = _cache.Get<double?>(key) ?? 0;
                    var newValue = currentValue + val;
                    _cache.Set(key, newValue);
                    return newValue;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Mirrors StringIncrement with subtraction. A missing key with val 1 yields -1, and a
        /// negative val raises the value.
        /// </summary>
        public double StringDecrement(string key, double val = 1)
        {
            try
            {
                key = AppendPrefix(key);
                lock (_lockObject)
                {
                    var currentValue = _cache.Get<double?>(key) ?? 0;
                    var newValue = currentValue - val;
                    _cache.Set(key, newValue);
                    return newValue;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        #endregion

        #region 异步方法实现 - 直接调用同步方法

        /// <summary>
        /// Each async method passes its synchronous twin to Task.Run and awaits it, so results and
        /// error handling are identical. None of them accepts a cancellation token.
        /// </summary>
        public async Task<bool> StringSetAsync(string key, string value, TimeSpan? expiry = null) 
            => await Task.Run(() => StringSet(key, value, expiry));

        public async Task<bool> StringSetAsync(List<KeyValuePair<RedisKey, RedisValue>> keyValues) 
            => await Task.Run(() => StringSet(keyValues));

        public async Task<bool> StringSetAsync<T>(string key, T obj, TimeSpan? expiry = null) 
            => await Task.Run(() => StringSet(key, obj, expiry));

        public async Task<string> StringGetAsync(string key) 
            => await Task.Run(() => StringGet(key));

        public async Task<RedisValue[]> StringGetAsync(List<string> listKey) 
            => await Task.Run(() => StringGet(listKey));

        public async Task<T> StringGetAsync<T>(string key) 
            => await Task.Run(() => StringGet<T>(key));

        public async Task<double> StringIncrementAsync(string key, double val = 1) 
            => await Task.Run(() => StringIncrement(key, val));

        public async Task<double> StringDecrementAsync(string key, double val = 1) 
            => await Task.Run(() => StringDecrement(key, val));

        #endregion

        #region hash类型的对象的存值和取值，不同之处在于同一个大key下面不同的子节点进行分隔开了

        /// <summary>
        /// True only when the key holds a hash that contains the field. A key holding a list, set
        /// or string gives false.
        /// </summary>
        public bool HashExists(string key, string dataKey)
        {
            try
            {
                key = AppendPrefix(key);
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is Dictionary<string, object> dict)
                    {
                        lock (_lockObject)
                        {
                            return dict.ContainsKey(dataKey);
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// AddOrUpdate either installs a new one-field dictionary or overwrites the field of the
        /// existing hash under the shared lock. If the key already holds another kind of structure,
        /// that structure is left unchanged. The value is stored as given and is converted only
        /// when read back.
        /// </summary>
        public bool HashSet<T>(string key, string dataKey, T t)
        {
            try
            {
                key = AppendPrefix(key);
                _complexStructures.AddOrUpdate(key,
                    new Dictionary<string, object> { { dataKey, t! } },
                    (k, v) =>
                    {
                        if (v is Dictionary<string, object> dict)
                        {
                            lock (_lockObject)
                            {
                                dict[dataKey] = t!;
                            }
                        }
                        return v;
                    });
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false when the key, the hash or the field is absent. The hash stays in place
        /// even after its last field is removed, so KeyExists still reports it.
        /// </summary>
        public bool HashDelete(string key, string dataKey)
        {
            try
            {
                key = AppendPrefix(key);
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is Dictionary<string, object> dict)
                    {
                        lock (_lockObject)
                        {
                            return dict.Remove(dataKey);
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Counts only fields that were actually present. For example, removing [a, x] from a hash
        /// with fields a and b returns 1. Each RedisValue is matched by its ToString form.
        /// </summary>
        public long HashDelete(string key, List<RedisValue> dataKeys)
        {
            try
            {
                key = AppendPrefix(key);
                long removedCount = 0;
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is Dictionary<string, object> dict)
                    {
                        lock (_lockObject)
                        {
                            foreach (var dataKey in dataKeys)
                            {
                                if (dict.Remove(dataKey.ToString()))
                                {
                                    removedCount++;
                                }
                            }
                        }
                    }
                }
                return removedCount;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// The stored object is passed through JsonHelper.ToJson and then ToObject&lt;T&gt;, so the
        /// caller may ask for a type other than the one stored if the JSON fits it. A missing key,
        /// a missing field or another structure kind gives default(T).
        /// </summary>
        public T HashGet<T>(string key, string dataKey)
        {
            try
            {
                key = AppendPrefix(key);
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is Dictionary<string, object> dict)
                    {
                        lock (_lockObject)
                        {
                            if (dict.TryGetValue(dataKey, out var value))
                            {
                                return JsonHelper.ToObject<T>(JsonHelper.ToJson(value))!;
                            }
                        }
                    }
                }
                return default(T)!;
            }
            catch (Exception ex)
            {
                return default(T)!;
            }
        }

        /// <summary>
        /// The whole read-modify-write runs under the shared lock. A new key gets a hash holding
        /// val. An existing double or int field is added to and stored back as a double, while any
        /// other stored type, such as a long or a string, is replaced by val. Example: a field
        /// holding int 3 with val 2 becomes double 5. If the key holds another structure kind,
        /// AddOrUpdate returns that structure, the cast yields null, and val is returned with
        /// nothing changed.
        /// </summary>
        public double HashIncrement(string key, string dataKey, double val = 1)
        {
            try
            {
                key = AppendPrefix(key);
                lock (_lockObject)
                {
                    var structure = _complexStructures.AddOrUpdate(key,
                        new Dictionary<string, object> { { dataKey, val } },
                        (k, v) =>
                        {
                            if (v is Dictionary<string, object> dict)
                            {
                                // 增补：区分数值类型，避免字符串相加报错
                                if (dict.TryGetValue(dataKey, out var currentVal))
                                {
                                    if (currentVal is double d)
                                        dict[dataKey] = d + val;
                                    else if (currentVal is int i)
                                        dict[dataKey] = i + val;
                                    else
                                        dict[dataKey] = val;
                                }
                                else
                                    dict[dataKey] = val;
                            }
                            return v;
                        }) as Dictionary<string, object>;

                    if (structure != null && structure.TryGetValue(dataKey, out var result))
                    {
                        return Convert.ToDouble(result);
                    }
                }
                return val;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Uses the same scheme as HashIncrement, with subtraction. A new key or field starts at
        /// -val, so decrementing a missing field by 2 stores and returns -2.
        /// </summary>
        public double HashDecrement(string key, string dataKey, double val = 1)
        {
            try
            {
                key = AppendPrefix(key);
                lock (_lockObject)
                {
                    var structure = _complexStructures.AddOrUpdate(key,
                        new Dictionary<string, object> { { dataKey, -val } },
                        (k, v) =>
                        {
                            if (v is Dictionary<string, object> dict)
                            {
                                // 增补：区分数值类型，避免字符串相加报错
                                if (dict.TryGetValue(dataKey, out var currentVal))
                                {
                                    if (currentVal is double d)
                                        dict[dataKey] = d - val;
                                    else if (currentVal is int i)
                                        dict[dataKey] = i - val;
                                    else
                                        dict[dataKey] = -val;
                                }
                                else
                                    dict[dataKey] = -val;
                            }
                            return v;
                        }) as Dictionary<string, object>;

                    if (structure != null && structure.TryGetValue(dataKey, out var result))
                    {
                        return Convert.ToDouble(result);
                    }
                }
                return -val;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Each field name goes through the same JsonHelper round trip as HashGet values before it
        /// is returned as T. The order follows the dictionary's enumeration.
        /// </summary>
        public List<T> HashKeys<T>(string key)
        {
            try
            {
                key = AppendPrefix(key);
                var result = new List<T>();
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is Dictionary<string, object> dict)
                    {
                        lock (_lockObject)
                        {
                            foreach (var dataKey in dict.Keys)
                            {
                                result.Add(JsonHelper.ToObject<T>(JsonHelper.ToJson(dataKey))!);
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                return new List<T>();
            }
        }

        /// <summary>
        /// Values come back in the dictionary's enumeration order, each converted to T. If any
        /// single value fails to convert, the catch returns an empty list rather than the values
        /// that did convert.
        /// </summary>
        public List<T> HashValues<T>(string key)
        {
            try
            {
                key = AppendPrefix(key);
                var result = new List<T>();
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is Dictionary<string, object> dict)
                    {
                        lock (_lockObject)
                        {
                            foreach (var value in dict.Values)
                            {
                                result.Add(JsonHelper.ToObject<T>(JsonHelper.ToJson(value))!);
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                return new List<T>();
            }
        }

        // 异步方法实现
        public async Task<bool> HashExistsAsync(string key, string dataKey) 
            => await Task.Run(() => HashExists(key, dataKey));

        public async Task<bool> HashSetAsync<T>(string key, string dataKey, T t) 
            => await Task.Run(() => HashSet(key, dataKey, t));

        public async Task<bool> HashDeleteAsync(string key, string dataKey) 
            => await Task.Run(() => HashDelete(key, dataKey));

        public async Task<long> HashDeleteAsync(string key, List<RedisValue> dataKeys) 
            => await Task.Run(() => HashDelete(key, dataKeys));

        public async Task<T> HashGetAsync<T>(string key, string dataKey) 
            => await Task.Run(() => HashGet<T>(key, dataKey));

        public async Task<double> HashIncrementAsync(string key, string dataKey, double val = 1) 
            => await Task.Run(() => HashIncrement(key, dataKey, val));

        public async Task<double> HashDecrementAsync(string key, string dataKey, double val = 1) 
            => await Task.Run(() => HashDecrement(key, dataKey, val));

        public async Task<List<T>> HashKeysAsync<T>(string key) 
            => await Task.Run(() => HashKeys<T>(key));

        #endregion

        #region List类型的操作

        /// <summary>
        /// Removes every element whose JSON form equals that of value, not just the first. For
        /// example, [1, 2, 1] with value 1 becomes [2]. A missing key, or a key of another kind, is
        /// ignored without notice.
        /// </summary>
        public void ListRemove<T>(string key, T value)
        {
            try
            {
                key = AppendPrefix(key);
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is List<object> list)
                    {
                        lock (_lockObject)
                        {
                            var jsonValue = JsonHelper.ToJson(value);
                            list.RemoveAll(x => JsonHelper.ToJson(x) == jsonValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns the whole list from head to tail; no start or stop bounds are taken. Each item
        /// is converted to T by the JsonHelper round trip.
        /// </summary>
        public List<T> ListRange<T>(string key)
        {
            try
            {
                key = AppendPrefix(key);
                var result = new List<T>();
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is List<object> list)
                    {
                        lock (_lockObject)
                        {
                            foreach (var item in list)
                            {
                                result.Add(JsonHelper.ToObject<T>(JsonHelper.ToJson(item))!);
                            }
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                return new List<T>();
            }
        }

        /// <summary>
        /// Appends at the tail, and a new key starts a one-item list. If the key holds another
        /// structure kind, the value is not stored.
        /// </summary>
        public void ListRightPush<T>(string key, T value)
        {
            try
            {
                key = AppendPrefix(key);
                _complexStructures.AddOrUpdate(key,
                    new List<object> { value! },
                    (k, v) =>
                    {
                        if (v is List<object> list)
                        {
                            lock (_lockObject)
                            {
                                list.Add(value!);
                            }
                        }
                        return v;
                    });
            }
            catch (Exception ex)
            {
                return;
            }
        }

        /// <summary>
        /// The count check and the removal happen together under the shared lock. An empty or
        /// missing list gives default(T). The list entry itself remains after its last item is
        /// popped.
        /// </summary>
        public T ListRightPop<T>(string key)
        {
            try
            {
                key = AppendPrefix(key);
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is List<object> list)
                    {
                        lock (_lockObject)
                        {
                            if (list.Count > 0)
                            {
                                var value = list[^1]; // 获取最后一个元素
                                list.RemoveAt(list.Count - 1); // 移除最后一个元素
                                return JsonHelper.ToObject<T>(JsonHelper.ToJson(value))!;
                            }
                        }
                    }
                }

                return default(T)!;
            }
            catch (Exception ex)
            {
                return default(T)!;
            }
        }

        /// <summary>
        /// Inserts at index 0 and shifts every existing item, so pushing 1, 2 and 3 in turn gives
        /// [3, 2, 1].
        /// </summary>
        public void ListLeftPush<T>(string key, T value)
        {
            try
            {
                key = AppendPrefix(key);
                _complexStructures.AddOrUpdate(key,
                    new List<object> { value! },
                    (k, v) =>
                    {
                        if (v is List<object> list)
                        {
                            lock (_lockObject)
                            {
                                list.Insert(0, value!);
                            }
                        }
                        return v;
                    });
            }
            catch (Exception ex)
            {
                return;
            }
        }

        /// <summary>
        /// Takes from the head, so pairing it with ListRightPush gives first-in first-out order:
        /// pushes of a then b pop a first.
        /// </summary>
        public T ListLeftPop<T>(string key)
        {
            try
            {
                key = AppendPrefix(key);
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is List<object> list)
                    {
                        lock (_lockObject)
                        {
                            if (list.Count > 0)
                            {
                                var value = list[0];
                                list.RemoveAt(0);
                                return JsonHelper.ToObject<T>(JsonHelper.ToJson(value))!;
                            }
                        }
                    }
                }

                return default(T)!;
            }
            catch (Exception ex)
            {
                return default(T)!;
            }
        }

        /// <summary>
        /// Returns 0 both for a missing key and for a key that holds another kind of structure.
        /// </summary>
        public long ListLength(string key)
        {
            try
            {
                key = AppendPrefix(key);
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is List<object> list)
                    {
                        return list.Count;
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        #endregion

        #region Async方法（无需重复写）

        /// <summary>
        /// ListRemove returns nothing, so this result is always 1, whatever was removed.
        /// </summary>
        public async Task<long> ListRemoveAsync<T>(string key, T value) 
            => await Task.Run(() => { ListRemove(key, value); return 1L; });

        public async Task<List<T>> ListRangeAsync<T>(string key) 
            => await Task.Run(() => ListRange<T>(key));

        /// <summary>
        /// Returns 1 after the push, not the new list length; ListLeftPushAsync does the same.
        /// </summary>
        public async Task<long> ListRightPushAsync<T>(string key, T value) 
            => await Task.Run(() => { ListRightPush(key, value); return 1; });

        public async Task<T> ListRightPopAsync<T>(string key) 
            => await Task.Run(() => ListRightPop<T>(key));

        public async Task<long> ListLeftPushAsync<T>(string key, T value) 
            => await Task.Run(() => { ListLeftPush(key, value); return 1; });

        public async Task<T> ListLeftPopAsync<T>(string key) 
            => await Task.Run(() => ListLeftPop<T>(key));

        public async Task<long> ListLengthAsync(string key) 
            => await Task.Run(() => ListLength(key));

        #endregion

        #region Set类型的操作

        /// <summary>
        /// Stores the ToString form of the value, so members that match as text collapse into one:
        /// adding "5" twice leaves one member. A key of another kind is left unchanged.
        /// </summary>
        public bool SetAdd(string key, RedisValue value)
        {
            try
            {
                key = AppendPrefix(key);
                _complexStructures.AddOrUpdate(key,
                    new HashSet<string> { value.ToString() },
                    (k, v) =>
                    {
                        if (v is HashSet<string> set)
                        {
                            lock (_lockObject)
                            {
                                set.Add(value.ToString());
                            }
                        }
                        return v;
                    });
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Members come back in HashSet enumeration order, which is not guaranteed to be insertion
        /// order.
        /// </summary>
        public RedisValue[] SetMembers(string key)
        {
            try
            {
                key = AppendPrefix(key);
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is HashSet<string> set)
                    {
                        lock (_lockObject)
                        {
                            return set.Select(x => new RedisValue(x)).ToArray();
                        }
                    }
                }
                return Array.Empty<RedisValue>();
            }
            catch (Exception)
            {
                return Array.Empty<RedisValue>();
            }
        }

        #endregion

        #region 排序的集合

        /// <summary>
        /// The collection is keyed by score, so each score holds one value. Adding b at score 1
        /// after a at score 1 replaces a, while the same value added at two scores takes two
        /// entries.
        /// </summary>
        public bool SortedSetAdd<T>(string key, T value, double score)
        {
            try
            {
                key = AppendPrefix(key);
                _complexStructures.AddOrUpdate(key,
                    new SortedDictionary<double, object> { { score, value! } },
                    (k, v) =>
                    {
                        if (v is SortedDictionary<double, object> dict)
                        {
                            lock (_lockObject)
                            {
                                dict[score] = value!;
                            }
                        }
                        return v;
                    });
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the first entry, in ascending score order, whose value has the same JSON form as
        /// value, and removes that score's entry.
        /// </summary>
        public bool SortedSetRemove<T>(string key, T value)
        {
            try
            {
                key = AppendPrefix(key);
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is SortedDictionary<double, object> dict)
                    {
                        lock (_lockObject)
                        {
                            var jsonValue = JsonHelper.ToJson(value);
                            var scoreToRemove = dict.Where(x => JsonHelper.ToJson(x.Value) == jsonValue).Select(x => (double?)x.Key).FirstOrDefault();
                            if (scoreToRemove.HasValue)
                            {
                                return dict.Remove(scoreToRemove.Value);
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Takes no rank bounds and returns every value from lowest to highest score, as the
        /// SortedDictionary enumerates them.
        /// </summary>
        public List<T> SortedSetRangeByRank<T>(string key)
        {
            try
            {
                key = AppendPrefix(key);
                var result = new List<T>();
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is SortedDictionary<double, object> dict)
                    {
                        lock (_lockObject)
                        {
                            foreach (var value in dict.Values)
                            {
                                result.Add(JsonHelper.ToObject<T>(JsonHelper.ToJson(value))!);
                            }
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                return new List<T>();
            }
        }

        /// <summary>
        /// Counts stored scores, which equals the number of stored values because each score holds
        /// exactly one.
        /// </summary>
        public long SortedSetLength(string key)
        {
            try
            {
                key = AppendPrefix(key);
                if (_complexStructures.TryGetValue(key, out var structure))
                {
                    if (structure is SortedDictionary<double, object> dict)
                    {
                        return dict.Count;
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        #endregion

        #region Async方法（无需重复写，仅保留核心异步适配）

        public async Task<bool> SortedSetAddAsync<T>(string key, T value, double score) 
            => await Task.Run(() => SortedSetAdd(key, value, score));

        public async Task<bool> SortedSetRemoveAsync<T>(string key, T value) 
            => await Task.Run(() => SortedSetRemove(key, value));

        public async Task<List<T>> SortedSetRangeByRankAsync<T>(string key) 
            => await Task.Run(() => SortedSetRangeByRank<T>(key));

        public async Task<long> SortedSetLengthAsync(string key) 
            => await Task.Run(() => SortedSetLength(key));

        #endregion

        #region key操作，注意区分redis数据库的删除

        /// <summary>
        /// Clears the key from both stores, since it may live in either. Returns true even when
        /// nothing was stored under the key.
        /// </summary>
        public bool KeyDelete(string key)
        {
            try
            {
                key = AppendPrefix(key);
                _cache.Remove(key);
                _complexStructures.TryRemove(key, out _);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// KeyDelete reports true for absent keys too, so the count equals the number of keys
        /// passed unless a deletion fails. For example, three keys of which only one exists give 3.
        /// </summary>
        public long KeyDelete(List<string> keys)
        {
            long deletedCount = 0;
            foreach (var key in keys)
            {
                if (KeyDelete(key))
                {
                    deletedCount++;
                }
            }
            return deletedCount;
        }

        /// <summary>
        /// True when either store holds the key; a hash emptied by HashDelete still counts.
        /// </summary>
        public bool KeyExists(string key)
        {
            try
            {
                key = AppendPrefix(key);
                return _cache.TryGetValue(key, out _) || _complexStructures.ContainsKey(key);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// The memory cache is tried first. A match is copied under newKey without its expiry,
        /// overwriting any entry already there, and the old key is removed. Otherwise the structure
        /// is taken out under key and added under newKey. Returns false only when neither store has
        /// key.
        /// </summary>
        public bool KeyRename(string key, string newKey)
        {
            try
            {
                key = AppendPrefix(key);
                newKey = AppendPrefix(newKey);
                
                if (_cache.TryGetValue(key, out var value))
                {
                    _cache.Set(newKey, value);
                    _cache.Remove(key);
                    return true;
                }
                
                if (_complexStructures.TryRemove(key, out var structure))
                {
                    _complexStructures[newKey] = structure;
                    return true;
                }
                
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Applies only to memory cache entries; structures have no expiry, so their keys return
        /// false. A null expiry leaves the entry unchanged but still returns true. Otherwise the
        /// timer restarts from now: an expiry of 10 seconds removes the entry 10 seconds after this
        /// call.
        /// </summary>
        public bool KeyExpire(string key, TimeSpan? expiry = null)
        {
            try
            {
                key = AppendPrefix(key);
                if (_cache.TryGetValue(key, out var value))
                {
                    if (expiry.HasValue)
                    {
                        _cache.Set(key, value, expiry.Value);
                    }
                    return true;
                }
                
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #region Lock Members

        /// <summary>
        /// Succeeds only when neither store holds the key. The check and the write both happen
        /// under the shared lock, so two LockTake calls in this process cannot both succeed. The
        /// value is stored as text and expires after expireTime.
        /// </summary>
        public bool LockTake(string key, RedisValue value, TimeSpan expireTime)
        {
            try
            {
                key = AppendPrefix(key);
                lock (_lockObject)
                {
                    if (!_cache.TryGetValue(key, out _) && !_complexStructures.ContainsKey(key))
                    {
                        _cache.Set(key, value.ToString(), expireTime);
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Releases only when the stored text equals the text of value. A caller whose lock expired
        /// and was retaken by another therefore cannot remove the new holder's entry. Returns false
        /// for a missing or expired key or a mismatched value.
        /// </summary>
        public bool LockRelease(string key, RedisValue value)
        {
            try
            {
                key = AppendPrefix(key);
                lock (_lockObject)
                {
                    if (_cache.TryGetValue(key, out var currentValue))
                    {
                        if (currentValue.ToString() == value.ToString())
                        {
                            _cache.Remove(key);
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #endregion

        #region 发布和订阅(无背板，不实现)

        /// <summary>
        /// The handler is never stored or invoked, so subscribers receive nothing.
        /// </summary>
        public void Subscribe(string subChannel, Action<RedisChannel, RedisValue>? handler = null)
        {
            // 纯本地内存方案，无法实现分布式订阅
        }

        public long Publish<T>(string channel, T msg)
        {
            // 纯本地内存方案，无法实现分布式发布
            return 0;
        }

        public void Unsubscribe(string channel)
        {
            // 纯本地内存方案，无法实现分布式订阅
        }

        public void UnsubscribeAll()
        {
            // 纯本地内存方案，无法实现分布式订阅
        }

        /// <summary>
        /// Callers receive null and must check the result before calling anything on it.
        /// </summary>
        public ITransaction CreateTransaction()
        {
            // 纯本地内存方案，无事务实现
            return null;
        }

        /// <summary>
        /// Only the structure store is cleared. Strings, counters and lock entries in the memory
        /// cache remain.
        /// </summary>
        public void FlushDatabase()
        {
            try
            {
                // 清空本地内存中的复杂结构数据
                _complexStructures.Clear();
            }
            catch (Exception)
            {
                // 异常忽略
            }
        }

        /// <summary>
        /// Returns null, as GetServer does, so callers must test the result before use.
        /// </summary>
        public IDatabase GetDatabase()
        {
            // 纯本地内存方案，无对应的IDatabase实现
            return null;
        }

        public IServer GetServer(string hostAndPort)
        {
            // 纯本地内存方案，无对应的IServer实现
            return null;
        }

        #endregion

        #region 全局key前缀设置

        /// <summary>
        /// Changes the prefix for every later call, on this adapter and on anything else sharing
        /// the same config object. Entries written under the old prefix stay stored but cannot be
        /// reached until the prefix is switched back.
        /// </summary>
        public void SetSysPrefix(string customKey)
        {
            _config.Prefix = customKey;
        }

        /// <summary>
        /// Joins the two strings with no separator: prefix "app:" and key "user" give "app:user",
        /// while prefix "app" gives "appuser".
        /// </summary>
        private string AppendPrefix(string oldKey)
        {
            return _config.Prefix + oldKey;
        }

        #endregion
    }
}

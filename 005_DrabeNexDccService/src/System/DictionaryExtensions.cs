/*
 * Adds reverse lookups to any IDictionary. Both methods scan the entries in enumeration order and
 * return the key of the first entry whose value equals the given one, using object.Equals so a
 * null value matches a null entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace System
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// 通过值的比较获取键名称，TValue 必须按支持相等比较
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static TKey GetKeyOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TValue value)
        {
            // When nothing matches, FirstOrDefault yields a default KeyValuePair, so the result is
            // default(TKey), e.g. null for string keys or 0 for int keys, which looks the same as
            // a real key with that value.
            return dict.FirstOrDefault(x => Equals(x.Value, value)).Key;
        }

        /// <summary>
        /// 通过值的比较获取键名称，TValue 必须按支持相等比较
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <param name="value"></param>
        /// <returns>true if the object that implements System.Collections.Generic.IDictionary{TKey, TValue} contains an element with the specified value; otherwise, false.</returns>
        public static bool TryGetKey<TKey, TValue>(this IDictionary<TKey, TValue> dict, TValue value, out TKey key)
        {
            foreach (KeyValuePair<TKey, TValue> pair in dict)
            {
                if (Equals(pair.Value, value))
                {
                    key = pair.Key;
                    return true;
                }
            }

            // The out parameter must be assigned on every path; callers should trust the return
            // value rather than key, since default(TKey) may also be a real key.
            key = default(TKey);
            return false;
        }



    }
}

/*
 * Carries one kernel request: a generated ID, the target kernel and app, a scope path, the
 * caller's media node, the caller's session and a JSON body. The TryGetValue overloads read
 * top-level fields of the body. The first lookup parses Body into a JsonObject, and later lookups
 * reuse it, so Body must be set before the first lookup. Typed reads fall back to converting
 * string values, so {"n":"42"} still yields 42 as an int.
 */
using System;
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Nodes;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccService.Framework.Contracts
{
    public class KernelContext
    {
        /// <summary>
        /// 请求号 GUID
        /// </summary>
        public string Id { get; set; }
        public string Kernel { get; set; } = "";
        /// <summary>
        /// JSON格式 消息数据
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// 范围/子段/命名空间/服务名/操作
        /// 协议 data.v/set
        /// 脚本 data.v.set
        /// </summary>
        public string Scope { get; set; } = "";
        /// <summary>
        /// 主动方媒体节点:发起请求的协议和编号信息,包含IP Port相关信息
        /// </summary>
        public string MA { get; set; } = "";
        /// <summary>
        /// 服务端配置的应用程序ID
        /// </summary>
        public string AppId { get; set; } = "";
        /// <summary>
        /// 操作方的运行会话数据
        /// </summary>
        public Session Session { get; set; } = null;

        /// <summary>
        /// Holds the parsed Body. It is filled on the first lookup and never reset.
        /// </summary>
        private JsonObject obj = null;

        /// <summary>
        /// Returns false when Body is empty, when parsing gives null or when the key is absent. A
        /// key that is present with a JSON null value returns true with a null node.
        /// </summary>
        public bool TryGetValue(string key, out JsonNode value)
        {
            if (string.IsNullOrEmpty(Body))
            {
                value = null;
                return false;
            }
            if (obj == null)
                obj = JsonHelper.ToObject<JsonObject>(Body);

            value = null;
            if (obj != null)
            {
                if (obj.ContainsKey(key))
                {
                    value = obj[key];
                    return true;
                }
            }
            return false;
        }

        public T TryGetValue<T>(string key)
        {
            if (string.IsNullOrEmpty(Body))
                return default(T);

            if (obj == null)
                obj = JsonHelper.ToObject<JsonObject>(Body);

            if (obj != null && obj.ContainsKey(key))
            {
                return TryGetValue<T>(obj[key]);
            }
            return default(T);
        }

        /// <summary>
        /// Applies the string fallback to a node the caller already holds, such as one returned by
        /// the first overload.
        /// </summary>
        public T TryGetValue<T>(JsonNode node)
        {
            try
            {
                // A JSON null makes this call throw on the null node and lands in the catch, where
                // sv stays null, so the result is default(T).
                return node.GetValue<T>();
            }
            catch
            {
                // Example: reading {"n":"42"} as int makes GetValue<int> throw because the node
                // holds a string. sv is then "42", and Int32Converter turns it into 42. For a
                // reference type T, or text the converter refuses, the result is default(T).
                string sv = node is JsonValue jv && jv.TryGetValue<string>(out var s) ? s : null;
                if (sv != null && typeof(T).IsValueType)
                {
                    try
                    {
                        return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(sv);
                    }
                    catch
                    {
                    }
                }
            }
            return default(T);
        }

        public KernelContext()
        {
            // Format "N" gives 32 hex digits without hyphens.
            Id = Guid.NewGuid().ToString("N");
        }
    }
}

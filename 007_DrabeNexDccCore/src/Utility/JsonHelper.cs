/*
 * Wraps System.Text.Json with one shared option set, and turns parse failures, null input and
 * missing files into a default value instead of exceptions. The string, byte-span and stream
 * readers use DefaultOptions unless the caller passes options. The file readers check the name and
 * that the file exists, then go through ToObject or ToObjectAsync. The writers skip null objects,
 * and WriteToFileAsync creates the parent folder before streaming the object out. ReadJson gives a
 * caller a key-to-string getter over a parsed top-level object instead of a typed result.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace DrabeNex.DccCore.Utility
{
    public static class JsonHelper
    {
        /// <summary>
        /// 从 JSON 字符串中读取指定键的值，并转换为 T 类型
        /// </summary>
        public static T? GetValue<T>(string json, string key, T? defaultValue = default)
        {
            if (string.IsNullOrWhiteSpace(json) || string.IsNullOrWhiteSpace(key))
                return defaultValue;

            try
            {
                using var doc = JsonDocument.Parse(json);
                var root = doc.RootElement;

                // Only top-level properties are looked up, and the name must match exactly. A root
                // that is not an object throws inside the try, as does a failed conversion, and
                // both fall back to defaultValue.
                if (root.TryGetProperty(key, out var elem))
                {
                    var val = JsonSerializer.Deserialize<T>(elem, DefaultOptions);
                    return val ?? defaultValue;
                }
            }
            catch
            {
                // ignored
            }

            return defaultValue;
        }

        /// <summary>
        /// 从 JsonObject 中快捷取值（自动转类型）
        /// </summary>
        public static T? Value<T>(this JsonObject jo, string key)
        {
            // Precondition: the key must exist and hold a value convertible to T. Unlike the other
            // readers this one catches nothing, so a missing key fails on the null node.
            return jo[key].GetValue<T>();
        }

        /// <summary>
        /// 读取指定 JSON 文件
        /// </summary>
        public static T? ReadFromFile<T>(string filePath, JsonSerializerOptions? options = null)
        {
            if (!PathHelper.ValidFileName(filePath) || !File.Exists(filePath))
                return default;

            // Any read or parse failure returns default, so a caller cannot tell a missing file
            // from bad content.
            try
            {
                var json = FileHelper.ReadAllText(filePath, null);
                return ToObject<T>(json, options);
            }
            catch
            {
                return default;
            }
        }

        /// <summary>
        /// 读取指定 JSON 文件（异步）
        /// </summary>
#pragma warning disable CA1068
        public static async Task<T?> ReadFromFileAsync<T>(string filePath, JsonSerializerOptions? options = null, CancellationToken ct = default)
        {
            if (!PathHelper.ValidDirectoryName(filePath) || !File.Exists(filePath))
                return default;

            try
            {
                // The using covers the rest of the method, so the stream stays open until the
                // awaited read completes.
                using var stream = File.OpenRead(filePath);
                return await ToObjectAsync<T>(stream, options, ct).ConfigureAwait(false);
            }
            catch
            {
                return default;
            }
        }
#pragma warning restore CA1068

        /// <summary>
        /// 通用 JSON 解析封装：安全解析 JSON 字符串并通过委托返回结果
        /// </summary>
        public static TResult? ReadJson<TResult>(string json, Func<Func<string, string?>, TResult> read)
        {
            if (string.IsNullOrWhiteSpace(json) || read == null)
                return default;

            try
            {
                var root = JsonNode.Parse(json);

                // Arrays and scalars at the root yield default, because the getter only works on
                // an object.
                if (root is not JsonObject obj)
                    return default;

                // The getter gives raw text for strings and JSON text for other nodes. With
                // {"a":"x","b":2}, getter("a") is "x", getter("b") is "2" and getter("c") is null.
                // Exceptions thrown inside the caller's delegate are also caught and turned into
                // default.
                return read(key => obj[key]?.ToString());
            }
            catch
            {
                return default;
            }
        }

        public static void ReadJson(string json, Action<Func<string, string?>> read)
        {
            // Adapts the action to the Func overload by returning a dummy 0, so both share the
            // same parsing and exception handling. A null action still parses the text but does
            // nothing with it.
            ReadJson(json, getter =>
            {
                read?.Invoke(getter);
                return 0;
            });
        }

        /// <summary>
        /// 将对象序列化为字符串
        /// </summary>
        public static string ToJson<T>(this T obj, JsonSerializerOptions? options = null)
        {
            // A null object gives an empty string rather than "null". Passed options replace
            // DefaultOptions entirely rather than merging with them.
            if (obj == null)
                return "";
            options ??= DefaultOptions;
            return JsonSerializer.Serialize(obj, options);
        }

        /// <summary>
        /// 将对象序列化为字节数组
        /// </summary>
        public static byte[] ToJsonBytes<T>(T obj, JsonSerializerOptions? options = null)
        {
            if (obj == null)
                return Array.Empty<byte>();
            options ??= DefaultOptions;
            return JsonSerializer.SerializeToUtf8Bytes(obj, options);
        }

        /// <summary>
        /// 字符串转对象
        /// </summary>
        public static T? ToObject<T>(this string json, JsonSerializerOptions? options = null)
        {
            if (string.IsNullOrWhiteSpace(json))
                return default;
            // Only the exact text "[]" is caught here, so ToObject<List<int>>("[]") returns null
            // while " []" deserializes to an empty list.
            if ("[]" == json)
                return default;
            options ??= DefaultOptions;
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch
            {
                return default;
            }
        }

        /// <summary>
        /// 字节数组转对象
        /// </summary>
        public static T? ToObject<T>(ReadOnlySpan<byte> jsonBytes, JsonSerializerOptions? options = null)
        {
            // There is no empty check here, because an empty span makes Deserialize throw, which
            // the catch turns into default.
            options ??= DefaultOptions;
            try
            {
                return JsonSerializer.Deserialize<T>(jsonBytes, options);
            }
            catch
            {
                return default;
            }
        }

        /// <summary>
        /// 从 Stream 异步转为对象
        /// </summary>
#pragma warning disable CA1068
        public static async Task<T?> ToObjectAsync<T>(Stream stream, JsonSerializerOptions? options = null, CancellationToken ct = default)
        {
            options ??= DefaultOptions;
            try
            {
                // Cancellation lands in the same catch, so a cancelled read returns default
                // instead of throwing OperationCanceledException.
                return await JsonSerializer.DeserializeAsync<T>(stream, options, ct).ConfigureAwait(false);
            }
            catch
            {
                return default;
            }
        }

        /// <summary>
        /// 把对象异步写入到 Stream
        /// </summary>
        public static async Task WriteAsync<T>(Stream stream, T obj, JsonSerializerOptions? options = null, CancellationToken ct = default)
        {
            if (obj == null) return;
            options ??= DefaultOptions;
            // Unlike the readers, write errors and cancellation are not caught and reach the
            // caller.
            await JsonSerializer.SerializeAsync(stream, obj, options, ct).ConfigureAwait(false);
        }
        /// <summary>
        /// 异步写入对象到文件（父目录自动补全）
        /// </summary>
        public static async Task WriteToFileAsync<T>(string filePath, T obj, JsonSerializerOptions? options = null, CancellationToken ct = default)
        {
            // File.Create empties any existing file before writing. If obj is null, WriteAsync
            // writes nothing and an empty file is left behind.
            var dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            using var stream = File.Create(filePath);
            await WriteAsync(stream, obj, options, ct).ConfigureAwait(false);
        }
#pragma warning restore CA1068

        /// <summary>
        /// 统一 JSON 序列化配置
        /// </summary>
        private static JsonSerializerOptions CreateDefaultOptions()
        {
            // Null properties are omitted, names match without case on read, enums are written as
            // names, and numbers are written as strings. For example, property N = 5 is written as
            // "N": "5", and reading accepts both 5 and "5".
            var op = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true,
                WriteIndented = true,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                ReadCommentHandling = JsonCommentHandling.Skip, // ✅ 支持注释
                AllowTrailingCommas = true, // ✅ 支持尾逗号
                NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.WriteAsString,
                Converters =
                {
#pragma warning disable IL2026
                    new JsonStringEnumConverter()
#pragma warning restore IL2026
                }
            };
            // Converters are tried in list order and the first that can convert the type wins.
            // Inserting at index 0 puts DateTimeConverter ahead of the enum converter, and
            // NullableIntConverter goes last.
            op.Converters.Insert(0, new DateTimeConverter());
            op.Converters.Add(new NullableIntConverter());
            return op;
        }

        /// <summary>
        /// One instance is shared by all calls. System.Text.Json locks an options object after
        /// first use, so changing DefaultOptions after any serialize call throws.
        /// </summary>
        public static readonly JsonSerializerOptions DefaultOptions = CreateDefaultOptions();
    }
}

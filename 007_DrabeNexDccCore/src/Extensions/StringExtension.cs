/*
 * String conversions that ObjectExtension.ChangeType hands text to: bytes decoded with a given
 * encoding, and text converted to a target type with a fallback value. Blank text, and text that
 * does not convert, give the fallback instead of throwing.
 */
using System;
using System.Text;

namespace DrabeNex.DccCore.Extensions
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        /// 解析字符串从字节数组
        /// </summary>
        public static string FromBytes(this byte[] bytes, Encoding encoding)
        {
            return (bytes == null || bytes.Length == 0) ? string.Empty : encoding.GetString(bytes);
        }

        /// <summary>
        /// 字符串转换为指定类型，失败时返回默认值
        /// </summary>
        public static T ChangeType<T>(this string value, T defaultValue = default)
        {
            if (string.IsNullOrWhiteSpace(value)) return defaultValue;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (type.IsEnum) return (T)Enum.Parse(type, value.Trim(), true);
                if (type == typeof(Guid)) return (T)(object)Guid.Parse(value);
                return (T)Convert.ChangeType(value.Trim(), type);
            }
            catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException or ArgumentException)
            {
                return defaultValue;
            }
        }
    }
}

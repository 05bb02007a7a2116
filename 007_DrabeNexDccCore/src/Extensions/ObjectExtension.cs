/*
 * Extension helpers for converting values between types, getting default values, comparing
 * generically, formatting a TimeSpan as text, checking whether a Type is numeric, and checking
 * whether an IPAddress is local or reserved. The object-based ChangeType handles DBNull, enums,
 * Guid and arrays itself and falls back to Convert.ChangeType. The generic ChangeType returns a
 * default for null and DBNull and otherwise passes a string form of the value to a string-based
 * overload. ChangeTypeTo wraps the object-based ChangeType with a cast. IsPrivateIP maps
 * IPv4-mapped IPv6 addresses to IPv4 before checking ranges.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DrabeNex.DccCore.Extensions
{
    /// <summary>
    /// 对象扩展类
    /// </summary>
    public static class ObjectExtension
    {
        /// <summary>
        /// 反射时，转换类型实用
        /// </summary>
        public static object ChangeType(this object value, Type type)
        {
            // A boxed Nullable<T> is already its T, so sType is in practice the value's own
            // runtime type.
            if (value == null)
                return type.DefaultForType();
            var sType = Nullable.GetUnderlyingType(value.GetType()) ?? value.GetType();
            // The target is unwrapped so that, for example, int? is handled as int.
            type = Nullable.GetUnderlyingType(type) ?? type;

            // DBNull can only become null: a value-type target throws, and any reference target
            // gets null.
            if (value == DBNull.Value)
            {
                if (type.IsValueType)
                    throw new Exception("不能将null值转换为" + type.Name + "类型!");

                return null;
            }
            // A value that already has the target type is returned as is, without a conversion.
            if (sType == type)
                return value;

            // This matches string and also object and the interfaces string implements, so
            // converting 5 to object returns the string "5".
            if (type.IsAssignableFrom(typeof(string)))
                return value.ToString();
            // Parsing ignores case and accepts a member name or a number in text, so "red" or "2"
            // can both map to an enum.
            if (type.IsEnum)
                return Enum.Parse(type, value.ToString(), true); //枚举转换
            // Parses the text form of the value and throws FormatException when it is not a valid
            // Guid.
            if (type.IsAssignableFrom(typeof(Guid)))
                return Guid.Parse(value.ToString());//Guid转换

            // Both sides must be arrays; an array converted to a non-array type falls through to
            // Convert.ChangeType.
            if (type.IsArray && sType.IsArray)
            {
                int length = ((Array)value).Length;
                // The element type is taken from the array type, so System.Int32[] gives
                // System.Int32.
                var t = type.GetElementType(); //数组元素类型
                Array array = Array.CreateInstance(t, length);
                for (int i = 0; i < length; i++)
                {
                    //遍历递归
                    var valuei = ((Array)value).GetValue(i);
                    // Each element goes back through this method, so a string array can become an
                    // int array element by element.
                    array.SetValue(valuei.ChangeType(t), i);
                }
                return array;
            }

            // The fallback needs an IConvertible value and uses the current culture, so "12"
            // becomes 12 and "1,5" is read by local number rules.
            return Convert.ChangeType(value, type);
        }

        /// <summary>
        /// 转换类型时使用
        /// </summary>
        /// <typeparam name="TChange"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="value"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static TChange ChangeType<TChange, TValue>(this TValue value, TChange defaultValue = default)
        {
            // Null input never throws; it returns the caller's default.
            if (value == null) return defaultValue;

            // A database null is treated the same as null and gives the default.
            if (((object)value) is DBNull) return defaultValue;

            // When the types already match, the cast through Convert.ChangeType is effectively a
            // no-op.
            if (typeof(TValue) == typeof(TChange)) return (TChange)Convert.ChangeType(value, typeof(TChange));

            // An object target simply boxes the value, with no conversion.
            if (typeof(TChange) == typeof(object)) return (TChange)((object)value);

            // Strings go to the string-based ChangeType<TChange> overload, with the same default.
            if (((object)value) is string s) return s.ChangeType<TChange>(defaultValue);

            // Bytes are first decoded to text with Encoding.Default, which is UTF-8 on .NET 8, and
            // then converted like a string.
            if (((object)value) is byte[] bytes) return bytes.FromBytes(Encoding.Default).ChangeType<TChange>(defaultValue);

            // Any other value is converted through its ToString text.
            return value.ToString().ChangeType<TChange>(defaultValue);
        }

        /// <summary>
        /// 转换类型时使用
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static T ChangeTypeTo<T>(this object value)
        {
            // Uses the object-based ChangeType, so a value that cannot be converted throws instead
            // of giving a default.
            return (T)value.ChangeType(typeof(T));
        }

        /// <summary>
        /// 获取该类型对应的默认值
        /// </summary>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public static Object DefaultForType(this Type targetType)
        {
            // A value type gets its zero-filled instance, so int gives a boxed 0; reference types
            // give null.
            return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
        }

        public static bool EqualsGeneric<T>(this T t1, T t2)
        {
            // Uses IEquatable<T> when T implements it and accepts nulls on either side.
            return EqualityComparer<T>.Default.Equals(t1, t2);
        }

        /// <summary>
        /// 将TimeSpan格式化成日记或耗时描述
        /// </summary>
        /// <param name="span"></param>
        /// <param name="prefix"></param>
        public static string GetTimeString(this TimeSpan span, string prefix = "耗时：")
        {
            // Each part is added only when it is above zero: 1 hour, 0 minutes and 5.2 seconds
            // gives 耗时：1小时5秒200毫秒.
            string timestr = "";

            // Whole days are the largest unit, so long spans show as a large day count.
            if (span.Days > 0)
            {
                timestr = timestr + span.Days.ToString() + "天";
            }
            if (span.Hours > 0)
            {
                timestr = timestr + span.Hours.ToString() + "小时";
            }
            if (span.Minutes > 0)
            {
                timestr = timestr + span.Minutes.ToString() + "分";
            }
            if (span.Seconds > 0)
            {
                timestr = timestr + span.Seconds.ToString() + "秒";
            }
            if (span.Milliseconds > 0)
            {
                timestr = timestr + span.Milliseconds.ToString() + "毫秒";
            }

            // A zero or negative span adds no parts and becomes 0毫秒.
            if (string.IsNullOrWhiteSpace(timestr))
            {
                timestr = "0毫秒";
            }
            return prefix + timestr;
        }

        public static bool IsNumeric(this Type type)
        {
            // An enum returns the TypeCode of its underlying type and so counts as numeric, while
            // int? returns Object and does not.
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;

                // Char, Boolean, DateTime, String and Object all come out as not numeric.
                default:
                    return false;
            }
        }

        public static bool IsPrivateIP(this IPAddress ip)
        {
            // Loopback is checked before any other test and before mapping.
            if (IPAddress.IsLoopback(ip))
            {
                return true;
            }

            // An IPv4 address carried inside IPv6 is checked against the IPv4 ranges below.
            ip = ip.IsIPv4MappedToIPv6 ? ip.MapToIPv4() : ip;

            // The byte array has 4 entries for IPv4 and 16 for IPv6; only the leading bytes are
            // read.
            var bytes = ip.GetAddressBytes();

            switch (ip.AddressFamily)
            {
                case AddressFamily.InterNetwork:

                    // 10.0.0.0/8
                    if (bytes[0] == 10) return true;

                    // 100.64.0.0/10
                    if (bytes[0] == 100 && bytes[1] >= 64 && bytes[1] <= 127) return true;

                    // 169.254.0.0/16
                    if (bytes[0] == 169 && bytes[1] == 254) return true;

                    // 172.16.0.0/12
                    if (bytes[0] == 172 && bytes[1] >= 16 && bytes[1] <= 31) return true;

                    // 192.88.99.0/24
                    if (bytes[0] == 192 && bytes[1] == 88 && bytes[2] == 99) return true;

                    // 192.168.0.0/16
                    if (bytes[0] == 192 && bytes[1] == 168) return true;

                    // 198.18.0.0/16
                    if (bytes[0] == 198 && bytes[1] == 18) return true;

                    // 198.51.100.0/24
                    if (bytes[0] == 198 && bytes[1] == 51 && bytes[2] == 100) return true;

                    // 203.0.113.0/24
                    if (bytes[0] == 203 && bytes[1] == 0 && bytes[2] == 113) return true;

                    // 224.0.0.0 及以上
                    if (bytes[0] >= 224) return true;

                    // An IPv4 address that matches none of the ranges falls out here and returns
                    // false.
                    break;

                case AddressFamily.InterNetworkV6:

                    // Besides the named categories, any address whose first byte is 0 or 252 and
                    // above counts as private.
                    if (ip.IsIPv6Teredo || ip.IsIPv6LinkLocal || ip.IsIPv6Multicast || ip.IsIPv6SiteLocal || bytes[0] == 0 || bytes[0] >= 252) return true;

                    break;
            }

            // Address families other than IPv4 and IPv6 are never treated as private.
            return false;
        }
    }
}

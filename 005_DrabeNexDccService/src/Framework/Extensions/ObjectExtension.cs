/*
 * Conversion and inspection helpers. The non-generic ChangeType handles DBNull, same-type, string,
 * enum and Guid targets, converts arrays element by element, and otherwise falls back to
 * Convert.ChangeType. The generic ChangeType returns a default for null or DBNull and routes other
 * sources through their text form. ChangeTypes applies it across a list. The file also has
 * null-aware equality, a compact duration formatter, a numeric type-code test, and IsPrivateIP,
 * which classifies loopback, private, shared, documentation and reserved ranges.
 */
using DrabeNex.DccCore.Extensions;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DrabeNex.DccService.Framework.Extensions;

/// <summary>
/// 类型扩展方法集合
/// </summary>
public static class ObjectExtension
{
    /// <summary>
    /// 类型转换
    /// </summary>
    /// <param name="value"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static object? ChangeType(this object value, Type type)
    {
        // Boxed values are never Nullable<T>, so typeSource is the runtime type. A null value
        // gives the target type's default.
        if (value == null)
            return type.DefaultForType();
        var typeSource = Nullable.GetUnderlyingType(value.GetType()) ?? value.GetType();
        // The target is unwrapped first, so converting to int? converts to int and returns a boxed
        // int.
        type = Nullable.GetUnderlyingType(type) ?? type;

        // Because the target is already unwrapped, DBNull converted to int? also throws. Only
        // reference types yield null.
        if (value == DBNull.Value)
        {
            if (type.IsValueType)
                throw new Exception($"不能将null值转换为{type.Name}类型!");
            return null;
        }

        if (typeSource == type)
            return value;
        // Besides string, this also matches object and IComparable, so converting to object
        // returns the ToString text.
        if (type.IsAssignableFrom(typeof(string)))
            return value.ToString();
        // Matching ignores case, and numeric strings such as "2" also parse.
        if (type.IsEnum)
            return Enum.Parse(type, value.ToString(), true);
        // A malformed string throws FormatException.
        if (type.IsAssignableFrom(typeof(Guid)))
            return Guid.Parse(value.ToString()!);
        
        if (type.IsArray && typeSource.IsArray)
        {
            var length = ((Array)value).Length;
            // The element type is taken from the array type, so System.Int32[] gives System.Int32.
            var newType = type.GetElementType()!;
            var target = Array.CreateInstance(newType, length);
            for (var i = 0; i < length; i++)
            {
                var val = ((Array)value).GetValue(i);
                // Each element goes through these same rules recursively.
                target.SetValue(val.ChangeType(newType), i);
            }

            return target;
        }
        else
        {
            // The value must implement IConvertible. For example, "12" to int gives 12, while
            // "abc" throws FormatException.
            return Convert.ChangeType(value, type);
        }
    }

    /// <summary>
    /// 类型转换，用defaultValue作为默认值
    /// </summary>
    /// <typeparam name="TValue">源值类型</typeparam>
    /// <typeparam name="TChange">目标转换类型</typeparam>
    /// <param name="value">要转换的对象</param>
    /// <param name="defaultValue">默认值</param>
    /// <returns></returns>
    public static TChange ChangeType<TChange, TValue>(this TValue value, TChange defaultValue = default)
    {
        // Null or DBNull returns defaultValue.
        if (value == null)
            return defaultValue;
        if (value is DBNull dbNull && dbNull == DBNull.Value)
            return defaultValue;

        if (typeof(TValue) == typeof(TChange))
            return (TChange)Convert.ChangeType(value, typeof(TChange));

        // An object target returns the value as it is, with no conversion.
        if (typeof(TChange) == typeof(object))
            return (TChange)(object)value;

        if (value is string source)
            return source.ChangeType<TChange>(defaultValue);

        // Byte arrays are passed to FromBytes with Encoding.Default, which is UTF-8 on .NET 8, and
        // the result then goes through the string conversion.
        if (value is byte[] bytes)
            return bytes.FromBytes(Encoding.Default).ChangeType(defaultValue);

        // Every other source type is converted through its ToString text.
        return value.ToString().ChangeType(defaultValue);
    }

    /// <summary>
    /// 将obj类型转换为T类型
    /// </summary>
    /// <typeparam name="TResult">目标类型</typeparam>
    /// <typeparam name="TType">源类型</typeparam>
    /// <returns>转换好的对象</returns>
    public static List<TResult> ChangeTypes<TResult, TType>(this List<TType> elements)
    {
        var results = new List<TResult>();
        // A null list gives an empty result. Each element is converted with default(TResult) as
        // its fallback.
        elements?.ForEach(x => { results.Add(x.ChangeType<TResult, TType>()!); });
        return results;
    }

    /// <summary>
    /// 转换类型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="value"></param>
    /// <returns></returns>
    public static T? ChangeTypeTo<T>(this object value)
    {
        // A null value throws, because ChangeType calls GetType on it.
        return (T?)value.ChangeType(typeof(T));
    }

    /// <summary>
    /// 构造默认值
    /// </summary>
    /// <param name="targetType"></param>
    /// <returns></returns>
    public static object? DefaultForType(this Type targetType)
    {
        return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
    }

    /// <summary>
    /// 判断两个对象是否相同
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="t1">被比较的对象</param>
    /// <param name="t2">比较值</param>
    /// <returns></returns>
    public static bool EqualsGeneric<T>(this T t1, T t2)
    {
        // Uses IEquatable<T> when T implements it and handles null on either side.
        return System.Collections.Generic.EqualityComparer<T>.Default.Equals(t1, t2);
    }

    /// <summary>
    /// 获取时间字符串（天、小时、分钟、秒、毫秒）
    /// </summary>
    /// <param name="span"></param>
    /// <returns></returns>
    public static string GetTimeString(this TimeSpan span, string prefix = "耗时：")
    {
        // Example: 1 hour, 5 seconds and 20 ms give "耗时：1小时5秒20毫秒", with zero parts skipped. A
        // zero or negative span has no positive part and gives the prefix plus "0毫秒".
        var result = "";
        if (span.Days > 0)
            result += $"{span.Days}天";
        if (span.Hours > 0)
            result += $"{span.Hours}小时";
        if (span.Minutes > 0)
            result += $"{span.Minutes}分";
        if (span.Seconds > 0)
            result += $"{span.Seconds}秒";
        if (span.Milliseconds > 0)
            result += $"{span.Milliseconds}毫秒";

        if (string.IsNullOrWhiteSpace(result))
            result = "0毫秒";

        return prefix + result;
    }

    /// <summary>
    /// 是否数字类型
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool IsNumeric(this Type type)
    {
        // Enums return their underlying type code, so an int-based enum counts as numeric.
        // Nullable<int> and char return false.
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.Byte:
            case TypeCode.SByte:
            case TypeCode.UInt16:
            case TypeCode.UInt32:
            case TypeCode.UInt64:
            case TypeCode.Int16:
            case TypeCode.Int32:
            case TypeCode.Int64:
            case TypeCode.Decimal:
            case TypeCode.Double:
            case TypeCode.Single:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// 检查IpAddress是否为私有地址
    /// </summary>
    /// <param name="ip"></param>
    /// <returns></returns>
    public static bool IsPrivateIP(this IPAddress ip)
    {
        if (IPAddress.IsLoopback(ip))
        {
            return true;
        }

        // An IPv4-mapped IPv6 address is unwrapped so that the IPv4 rules apply to it.
        ip = ip.IsIPv4MappedToIPv6 ? ip.MapToIPv4() : ip;

        var ipBytes = ip.GetAddressBytes();

        switch (ip.AddressFamily)
        {
            case AddressFamily.InterNetwork:

                // 10.0.0.0/8
                if (ipBytes[0] == 10)
                {
                    return true;
                }

                // 100.64.0.0/10
                if (ipBytes[0] == 100 && ipBytes[1] >= 64 && ipBytes[1] <= 127)
                {
                    return true;
                }

                // 169.254.0.0/16
                if (ipBytes[0] == 169 && ipBytes[1] == 254)
                {
                    return true;
                }

                // 172.16.0.0/12
                if (ipBytes[0] == 172 && (ipBytes[1] >= 16 && ipBytes[1] <= 31))
                {
                    return true;
                }

                // 192.88.99.0/24
                if (ipBytes[0] == 192 && (ipBytes[1] == 88 && ipBytes[2] == 99))
                {
                    return true;
                }

                // 192.168.0.0/16
                if (ipBytes[0] == 192 && ipBytes[1] == 168)
                {
                    return true;
                }

                // 198.18.0.0/16
                if (ipBytes[0] == 198 && ipBytes[1] == 18)
                {
                    return true;
                }

                // 198.51.100.0/24
                if (ipBytes[0] == 198 && ipBytes[1] == 51 && ipBytes[2] == 100)
                {
                    return true;
                }

                // 203.0.113.0/24
                if (ipBytes[0] == 203 && ipBytes[1] == 0 && ipBytes[2] == 113)
                {
                    return true;
                }
                // 224.0.0.0 及以上
                if (ipBytes[0] >= 224)
                {
                    return true;
                }

                break;
            case AddressFamily.InterNetworkV6:

                // Teredo tunneling
                if (ip.IsIPv6Teredo)
                {
                    return true;
                }

                // fe80::/10
                if (ip.IsIPv6LinkLocal)
                {
                    return true;
                }

                // ff00::/8 Multicast Address 组播地址
                if (ip.IsIPv6Multicast)
                {
                    return true;
                }

                // fec0::/10 - deprecated in RFC 3879
                if (ip.IsIPv6SiteLocal)
                {
                    return true;
                }

                // :: Same as 0.0.0.0 in IPv4. Invalid assigned ip address for any host. Used as default route for IPv6.
                if (ipBytes[0] == 0)
                    return true;

                // Unique local address (starts with FD or FC)
                if (ipBytes[0] >= 252)
                    return true;

                break;
        }

        // Addresses of other families, and addresses that match no rule, are not private.
        return false;
    }
}

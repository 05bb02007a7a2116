/*
 * Extension helpers for strings and string collections. They cover blank tests that also treat the
 * literal text "null" as empty, membership and prefix/suffix tests against a set of keys, and
 * Base64, byte and MD5 conversions. They also do masking, first-letter case and full/half-width
 * conversion, and a Chinese patent-number check. Every method is static and keeps no state, and
 * the key-set tests build their match from the keys on each call. Several one-argument overloads
 * only choose a default encoding and forward to the overload that takes one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace DrabeNex.DccService.Framework.Extensions
{
    /// <summary>
    ///     字符串扩展方法类
    /// </summary>
    public static class StringExtension
    {
        /// <summary>
        ///     字符串非空返回非Null字符串
        /// </summary>
        /// <param name="s">待检查字符串</param>
        /// <returns>非空字符串</returns>
        public static string AsNotNull(this string s)
        {
            // Null and "" both become ""; a whitespace-only string is returned unchanged because
            // only string.IsNullOrEmpty is tested.
            return !string.IsNullOrEmpty(s) ? s : "";
        }

        /// <summary>
        ///     是否包含指定的字符串，不区分大小写
        /// </summary>
        /// <param name="s">源字符串</param>
        /// <param name="keys">字符串集合</param>
        /// <returns></returns>
        public static bool Contains(this string s, IEnumerable<string> keys, bool ignoreCase = true)
        {
            // Keys that are already a collection are used as they are; otherwise they are
            // materialised once, so Count and the scan below do not enumerate the source twice.
            var keyArr = keys as ICollection<string> ?? keys.ToArray();
            // An empty key set or an empty source gives false, so no key ever matches an empty
            // string, not even an empty key.
            if (keyArr.Count == 0 || string.IsNullOrEmpty(s))
                return false;
            // The case-insensitive branch compares with the invariant culture; the case-sensitive
            // branch uses ordinary string.Contains per key. Any stops at the first key found.
            return ignoreCase
                ? keyArr.Any(item => s.IndexOf(item, System.StringComparison.InvariantCultureIgnoreCase) >= 0)
                : keyArr.Any(s.Contains);
        }

        /// <summary>
        /// Gives the same answer as Contains, but every key is tested even after a hit; result only
        /// ever flips from false to true.
        /// </summary>
        public static bool ContainsSafety(this string s, IEnumerable<string> keys, bool ignoreCase = true)
        {
            var keyArr = keys as ICollection<string> ?? keys.ToArray();
            if (keyArr.Count == 0 || string.IsNullOrEmpty(s))
                return false;

            var result = false;
            if (!ignoreCase)
            {
                foreach (var key in keyArr)
                {
                    if (s.Contains(key))
                        result = true;
                }
            }
            else
            {
                foreach (var key in keyArr)
                {
                    if (s.IndexOf(key, StringComparison.InvariantCultureIgnoreCase) >= 0)
                        result = true;
                }
            }

            return result;
        }

        /// <summary>
        ///     是否以指定可枚举字符串集合其中一个值作为结尾
        /// </summary>
        /// <param name="s">源字符串</param>
        /// <param name="keys">集合</param>
        /// <returns></returns>
        public static bool EndsWith(this string s, IEnumerable<string> keys, bool ignoreCase = true)
        {
            var items = keys as ICollection<string> ?? keys.ToArray();
            if (items.Count == 0 || string.IsNullOrEmpty(s))
                return false;
            // Each key is regex-escaped and the keys are joined into one alternation anchored at
            // the end, so for keys ".txt" and ".log" the pattern is (\.txt|\.log)$ and the dots
            // match literally.
            var strKeys = "(" + items.Select(Regex.Escape).Join("|") + ")$";
            return ignoreCase ? Regex.IsMatch(s, strKeys, RegexOptions.IgnoreCase) : Regex.IsMatch(s, strKeys);
        }

        /// <summary>
        ///     从BASE64字符串转换
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string FromBase64String(this string value)
        {
            // Decodes with Encoding.Default, which on .NET 8 is UTF-8; the one-argument
            // ToBase64String uses the same default, so the two round-trip.
            return value.FromBase64String(Encoding.Default);
        }

        /// <summary>
        ///     从BASE64字符串转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string FromBase64String(this string value, Encoding encoding)
        {
            // Input that is not valid Base64 makes Convert.FromBase64String throw, and nothing
            // here catches it.
            return encoding.GetString(System.Convert.FromBase64String(value));
        }

        /// <summary>
        ///     解析字符串从字节数组，编码默认为utf-8
        /// </summary>
        /// <param name="bytes">字节数组</param>
        /// <returns></returns>
        public static string FromBytes(this byte[] bytes)
        {
            // A null array gives null here, while an empty array goes on to the encoding overload
            // and gives "".
            return bytes == null ? null : bytes.FromBytes(new UTF8Encoding());
        }

        /// <summary>
        ///     解析字符串从字节数组
        /// </summary>
        /// <param name="bytes">字节数组</param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string FromBytes(this byte[] bytes, Encoding encoding)
        {
            return (bytes == null || bytes.Length == 0) ? string.Empty : encoding.GetString(bytes);
        }

        /// <summary>
        ///     解析DLL名称和类名
        /// </summary>
        /// <param name="typeName">类名称</param>
        /// <param name="className">命名空间名</param>
        /// <param name="hasExtension">dll本身是否已包含扩展名，如果不包含则添加</param>
        /// <returns></returns>
        public static string GetDllName(this string typeName, out string className, bool hasExtension = true)
        {
            // className is always assigned, and stays "" when typeName has no comma.
            className = "";
            if (string.IsNullOrWhiteSpace(typeName))
                return typeName;
            var dllName = typeName.Trim();
            // With "My.Ns.Worker, My.Plugin" the part before the first comma becomes className
            // ("My.Ns.Worker") and the part after it becomes the DLL name ("My.Plugin"); any
            // further comma-separated parts are ignored.
            if (typeName.Contains(","))
            {
                var list = dllName.Split(',');
                className = list[0].Trim();
                dllName = list[1].Trim();
            }

            // The extension test ignores case. With hasExtension true, "My.Plugin" becomes
            // "My.Plugin.dll" and "X.DLL" is kept as it is. With hasExtension false, a trailing
            // ".dll" in any case is cut off.
            if (hasExtension && !dllName.ToLower().Trim().EndsWith(".dll")) dllName += ".dll";

            if (!hasExtension && dllName.ToLower().Trim().EndsWith(".dll")) dllName = dllName.Substring(0, dllName.Length - 4);

            return dllName;
        }

        /// <summary>
        ///     获取字符串首字母小写形式的字符串。
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string GetFirstLower(this string value)
        {
            // An empty string is returned unchanged; value must not be null because Length is read
            // directly.
            return value.Length > 0 ? value.Substring(0, 1).ToLower() + value.Substring(1) : value;
        }

        /// <summary>
        ///     获取字符串首字母大写形式的字符串。
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static string GetFirstUpper(this string value)
        {
            return value.Length > 0 ? value.Substring(0, 1).ToUpper() + value.Substring(1) : value;
        }

        /// <summary>
        ///     MD5签名字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetMd5String(this string value)
        {
            return value.GetMd5String(Encoding.Default);
        }

        /// <summary>
        ///     MD5签名字符串
        /// </summary>
        /// <param name="value"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string GetMd5String(this string value, Encoding encoding)
        {
            // The 16-byte hash is written as two lowercase hex digits per byte, giving a
            // 32-character string.
            using var md5 = MD5.Create();
            var bytes = md5.ComputeHash(encoding.GetBytes(value));
            var sb = new StringBuilder();
            foreach (var b in bytes)
                sb.Append(b.ToString("x2"));

            return sb.ToString();
        }

        /// <summary>
        ///     当字符串为空的时候返回其他值
        /// </summary>
        /// <param name="s"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string IfNullOrEmpty(this string s, string value)
        {
            // Only null and "" trigger the fallback; whitespace counts as a value here, unlike the
            // IsNullOrEmpty extension below.
            return !string.IsNullOrEmpty(s) ? s : value;
        }

        /// <summary>
        ///     当字符串为空的时候返回其他值
        /// </summary>
        /// <param name="s"></param>
        /// <param name="valueFactory"></param>
        /// <returns></returns>
        public static string IfNullOrEmpty(this string s, System.Func<string> valueFactory)
        {
            // valueFactory is called only when the fallback is actually needed.
            return !string.IsNullOrEmpty(s) ? s : valueFactory();
        }

        /// <summary>
        ///     指示特定的字符串是空 null、空字符串或仅由空白字符组成
        /// </summary>
        /// <param name="s">源字符串</param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(this string s)
        {
            // Stricter than string.IsNullOrEmpty: whitespace-only text and the literal "null" in
            // any letter case both count as empty, so "  " and "NULL" give true.
            return string.IsNullOrWhiteSpace(s) || s.Equals("null", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        ///     用指定的字符，连接一个字符串集合中的项
        /// </summary>
        /// <param name="strs">字符串集合</param>
        /// <param name="separate">分隔符</param>
        /// <param name="removeEmptyEntry">是否去除空的</param>
        /// <returns></returns>
        public static string Join(this IEnumerable<string> strs, string separate = ", ",
            bool removeEmptyEntry = false)
        {
            // Removes only null and "" entries; whitespace-only items are kept and joined.
            var enumerable = removeEmptyEntry ? strs.Where(s => !string.IsNullOrEmpty(s)) : strs;
            return string.Join(separate, enumerable);
        }

        /// <summary>
        ///     用指定的字符，连接一个字符串集合中的项
        /// </summary>
        /// <param name="strs">字符串集合</param>
        /// <param name="separate">分隔符</param>
        /// <param name="removeEmptyEntry">是否去除空的</param>
        /// <returns></returns>
        public static string Join<T>(this IEnumerable<T> strs, string separate = ", ",
            bool removeEmptyEntry = false)
        {
            // For non-string items only nulls are removed, and the rest are turned into text by
            // string.Join. A sequence of strings binds to the overload above instead.
            var enumerable = removeEmptyEntry ? strs.Where(t => t != null) : strs;
            return string.Join(separate, enumerable);
        }

        /// <summary>
        ///     加掩码（使用*），按字符串长度保留首尾部分字符
        /// </summary>
        /// <param name="s"></param>
        /// <param name="mask">掩码</param>
        /// <returns></returns>
        public static string Mask(this string s, char mask='*')
        {
            // Null, empty or blank input is returned as given, without trimming; all other input
            // is masked after trimming.
            if (string.IsNullOrWhiteSpace(s?.Trim()))
                return s;
            s = s.Trim();
            // Always four mask characters, such as "****", whatever the length that is hidden.
            var strMask = mask.ToString().PadLeft(4, mask);
            string result;
            // Longer strings keep more of both ends. An 11-character "13812345678" keeps 3 leading
            // and 4 trailing characters and becomes "138****5678". A 10-character value keeps 3
            // and 3, and so on down to 6 characters, which keep 1 and 1.
            switch (s.Length)
            {
                case >= 11:
                    result = Regex.Replace(s, "(.{3}).*(.{4})", $"$1{strMask}$2");
                    break;
                case 10:
                    result = Regex.Replace(s, "(.{3}).*(.{3})", $"$1{strMask}$2");
                    break;
                case 9:
                    result = Regex.Replace(s, "(.{2}).*(.{3})", $"$1{strMask}$2");
                    break;
                case 8:
                    result = Regex.Replace(s, "(.{2}).*(.{2})", $"$1{strMask}$2");
                    break;
                case 7:
                    result = Regex.Replace(s, "(.{1}).*(.{2})", $"$1{strMask}$2");
                    break;
                case 6:
                    result = Regex.Replace(s, "(.{1}).*(.{1})", $"$1{strMask}$2");
                    break;
                default:
                    // Five characters or fewer keep only the first one, so "abc" becomes "a****"
                    // and the output can be longer than the input.
                    result = Regex.Replace(s, "(.{1}).*", $"$1{strMask}");
                    break;
            }
            return result;
        }

        /// <summary>
        ///     验证中国专利号
        /// </summary>
        /// <param name="patnum"></param>
        /// <returns></returns>
        public static bool MatchCNPatentNumber(this string patnum)
        {
            // The pattern accepts two forms. The old form is a two-digit year from 85–99 or 00–03,
            // then a type digit from 1, 2, 3, 8 or 9, then five digits. The new form is a
            // four-digit year starting 2–9, then a type digit, then seven digits. The conditional
            // groups pick the serial length from whichever year form matched. An optional dot and
            // a check character 0–9 or X may follow.
            Regex reg =
                new Regex(
                    @"^
(?<!\d)
(?<patentnum>
	(?<basenum>
		(?<year>(?<old>8[5-9]|9[0-9]|0[0-3])|(?<new>[2-9]\d{3}))
		(?<sn>
			(?<patenttype>[12389])
			(?(old)\d{5}|(?(new)\d{7}))
		)
	)
	(?:
	\.?
	(?<checkbit>[0-9X])
	)?
)
(?!\d)
$",
                    RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase);

            var match = reg.Match(patnum);

            if (!match.Success) return false;

            var b = true;

            // Dots are dropped and x is upper-cased before the length test, so "85100001.0" is
            // checked as the 9-character "851000010".
            patnum = patnum.ToUpper().Replace(".", "");
            var patLength = patnum.Length;
            // Weights 2 to 9 apply to the eight leading digits of the old form.
            var factor = new byte[] { 2, 3, 4, 5, 6, 7, 8, 9 };

            //9位     1985/09/10起至2003/09/30
            //8位,最高位0   1985/09/10起至2003/09/30
            if (patLength == 9 || patLength == 8)
            {
                var year = Convert.ToUInt16(patnum.Substring(0, 2));

                // Two-digit years 85–99 become 1985–1999, and all lower values become 2000 plus
                // the value.
                year += year >= 85 ? Convert.ToUInt16(1900) : Convert.ToUInt16(2000);

                if (year is >= 1985 or <= 2003)
                {
                    var calc = 0;
                    for (byte i = 0; i < 8; i++)
                    {
                        // Subtracting 48 turns an ASCII digit character into its value. For
                        // "85100001" the sum is 8·2 + 5·3 + 1·4 + 1·9 = 44, and 44 % 11 = 0
                        // selects the check character '0'.
                        calc += factor[i] * (Convert.ToInt32(patnum[i]) - 48);
                    }
                    var checkbit = "0123456789X"[calc % 11];
                    // A 9-character number must end in the computed character. An 8-character
                    // number has no check character; the computed one is appended only to the
                    // local copy and b stays true.
                    if (patLength == 9)
                    {
                        if (checkbit != patnum[8])
                        {
                            b = false;
                        }
                    }
                    else
                    {
                        patnum = patnum + checkbit;
                    }
                }
                else
                {
                    b = false;
                }
            }

            //13位     2003/10/01起
            //12位，最高位0   2003/10/01起
            else if (patLength == 13 || patLength == 12)
            {
                // The weights run 2–9 and then 2–5 over the twelve leading digits of the new form.
                var factor12 = new byte[] { 2, 3, 4, 5, 6, 7, 8, 9, 2, 3, 4, 5 };

                var year = Convert.ToUInt16(patnum.Substring(0, 4));

                // The four-digit year must lie between 2003 and the current year, so a number with
                // a future year fails.
                if (year >= 2003 && year <= DateTime.Now.Year)
                {
                    var calc = 0;
                    byte i;
                    for (i = 0; i < 12; i++)
                    {
                        calc += factor12[i] * (Convert.ToInt32(patnum[i]) - 48);
                    }
                    var checkbit = "0123456789X"[calc % 11];
                    // As in the old form, a 13-character number must end in the computed
                    // character, while a 12-character one keeps b true.
                    if (patLength == 13)
                    {
                        if (checkbit != patnum[12])
                        {
                            b = false;
                        }
                    }
                    else
                    {
                        patnum = patnum + checkbit;
                    }
                }
                else
                {
                    b = false;
                }
            }
            else
            {
                // Any other length after the dots are removed fails.
                b = false;
            }

            return b;
        }

        /// <summary>
        ///     非Null Or EmptySpace
        /// </summary>
        /// <param name="s">源字符串</param>
        /// <returns></returns>
        public static bool NotNullOrEmpty(this string s)
        {
            // The exact inverse of the IsNullOrEmpty extension, with the literal "null" counted as
            // empty.
            return !string.IsNullOrWhiteSpace(s) && !s.Equals("null", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        ///     正则表达式匹配
        /// </summary>
        /// <param name="s"></param>
        /// <param name="regex">正则表达式</param>
        /// <param name="ignoreCase"></param>
        /// <returns></returns>
        public static bool RegexMatch(this string s, string regex, bool ignoreCase = true)
        {
            // An empty pattern or empty input yields false, never a match.
            return string.IsNullOrEmpty(regex) || string.IsNullOrEmpty(s)
                ? false
                : ignoreCase
                    ? Regex.IsMatch(s, regex, RegexOptions.IgnoreCase)
                    : Regex.IsMatch(s, regex);
        }

        /// <summary>
        ///     正则表达式匹配
        /// </summary>
        /// <param name="s"></param>
        /// <param name="regex"></param>
        /// <returns></returns>
        public static bool RegexMatch(this string s, Regex regex)
        {
            return !string.IsNullOrEmpty(s) && regex.IsMatch(s);
        }

        /// <summary>
        ///     删除字符串所有指定的字符
        /// </summary>
        /// <param name="text">源字符串</param>
        /// <param name="value">指定字符</param>
        /// <returns></returns>
        public static string RemoveAllChar(this string text, char value)
        {
            // Blank or null text is returned as given, even when value is a space. Otherwise the
            // remaining characters are concatenated one by one, so "a-b-c" with '-' removed gives
            // "abc".
            return string.IsNullOrWhiteSpace(text)
                ? text
                : text.Where(item => item != value).Aggregate("", (current, item) => current + item);
        }

        /// <summary>
        ///     使用指定的正则表达式匹配指定的字符串
        /// </summary>
        /// <param name="input"></param>
        /// <param name="regex"></param>
        /// <param name="replacement"></param>
        /// <returns></returns>
        public static string Replace(this string input, Regex regex, string replacement)
        {
            return regex.Replace(input, replacement);
        }

        /// <summary>
        ///     是否以指定可枚举字符串集合其中一个值作为开头
        /// </summary>
        /// <param name="s">源字符串</param>
        /// <param name="keys">集合</param>
        /// <returns></returns>
        public static bool StartsWith(this string s, IEnumerable<string> keys, bool ignoreCase = true)
        {
            var items = keys as ICollection<string> ?? keys.ToArray();
            if (items.Count == 0 || string.IsNullOrEmpty(s))
                return false;
            // Uses the same escaping and alternation as EndsWith, but anchored at the start of the
            // string.
            var strKeys = "^(" + items.Select(Regex.Escape).Join("|") + ")";
            return ignoreCase ? Regex.IsMatch(s, strKeys, RegexOptions.IgnoreCase) : Regex.IsMatch(s, strKeys);
        }

        /// <summary>
        ///     转成BASE64字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToBase64String(this string value)
        {
            // Encodes with Encoding.Default (UTF-8 on .NET 8), matching the one-argument
            // FromBase64String.
            return value.ToBase64String(Encoding.Default);
        }

        /// <summary>
        ///     转成字符串
        /// </summary>
        /// <param name="value"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string ToBase64String(this string value, Encoding encoding)
        {
            return System.Convert.ToBase64String(encoding.GetBytes(value));
        }

        /// <summary>
        ///     将字符串转成字节数组
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static byte[] ToBytes(this string value)
        {
            // Unlike the Base64 helpers, this default is an explicit UTF-8 encoding.
            return value.ToBytes(new UTF8Encoding());
        }

        /// <summary>
        ///     将字符串转成字节数组
        /// </summary>
        /// <param name="value"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static byte[] ToBytes(this string value, Encoding encoding)
        {
            // Null, empty and whitespace-only strings give null rather than an empty array, so "
            // ".ToBytes() is null.
            return string.IsNullOrWhiteSpace(value) ? null : encoding.GetBytes(value);
        }

        /// <summary>
        ///     半角转全角
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ToFullAngle(this string input)
        {
            // A space becomes U+3000 (12288), and every character from 33 to 126 is shifted up by
            // 65248, so 'A' (65) becomes 'Ａ' (65313); control characters are kept.
            var c = input.ToCharArray();
            for (var i = 0; i < c.Length; i++)
                if (c[i] == ' ')
                    c[i] = (char)12288;
                else if (c[i] > 32 && c[i] < 127)
                    c[i] += (char)65248;

            return new string(c);
        }

        /// <summary>
        ///     全角转半角
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ToHalfAngle(this string input)
        {
            var c = input.ToCharArray();
            // Reverses ToFullAngle for U+3000 and for the range 65281–65374, which the shift of
            // 65248 maps back to 33–126, so 'Ａ' becomes 'A'; all other characters are left alone.
            for (var i = 0; i < c.Length; i++)
                if (c[i] == 12288)
                    c[i] = ' ';
                else if (c[i] is > (char)65280 and < (char)65375)
                    c[i] = (char)(c[i] - 65248);

            return new string(c);
        }

        /// <summary>
        ///     转换为竖排[A/B/C=>A{换行} B{换行} C]
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ToVertical(this string text)
        {
            // Every character, separators included, goes on its own line joined by CRLF, so "A/B"
            // becomes three lines: "A", "/" and "B". Blank or null text is returned unchanged.
            return string.IsNullOrWhiteSpace(text)
                ? text
                : text.Aggregate("", (current, c) => current == "" ? c.ToString() : $"{current}\r\n{c}");
        }
    }
}

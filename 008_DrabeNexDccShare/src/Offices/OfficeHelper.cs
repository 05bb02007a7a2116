/*
 * Static helpers for working with Excel templates: converting between column letters and 1-based
 * column numbers through a shared cache, resolving bracketed placeholders against a dictionary
 * with optional date formatting, and recognising total and serial-number marker cells. The cache
 * fills from both conversion directions, so a result computed by one is reused by the other.
 */
namespace DrabeNex.DccShare.Offices
{
    public class OfficeHelper
    {
        /// <summary>
        /// 默认值
        /// </summary>
        public static string DefaultValue { get; set; } = string.Empty;

        /// <summary>
        /// 值的模板中，是否包含默认值（标示符）
        /// </summary>
        public static bool HasDefault { get; set; } = false;

        public const string FD_FileName = "filename";

        public const string FD_RowCount = "rowcount";

        public const string FD_RowIndex = "rowindex";

        public const string FD_RowXH = "rowxh";

        /// <summary>
        /// Matches the text between the first "(" and the last ")", e.g. "SUM(A1)" gives "A1"; the
        /// greedy (.*) makes "f(a)(b)" give "a)(b".
        /// </summary>
        public const string PatternParentheses = @"(?<=\()(.*)(?=\))";

        /// <summary>
        /// 生成Excel列索引与列名字的Key-Value
        /// </summary>
        private static readonly Dictionary<int, string> IndexNames = [];

        /// <summary>
        /// 返回一个序数(如:1，1=>A)的列名
        /// </summary>
        /// <param name="index">序数（从1开始）</param>
        /// <returns></returns>
        public static string ColumnIndexToName(int index)
        {
            if (index <= 0)
            {
                return "";
            }
            // Cached results are returned directly, and each new result is cached before it is
            // returned.
            if (IndexNames.ContainsKey(index))
            {
                return IndexNames[index];
            }

            // Column names are base 26 with no zero digit, hence the extra decrement after the
            // first letter. For 28: dividend 27 gives 'B' and leaves 1; decremented to 0 it gives
            // 'A', so the result is "AB".
            var dividend = index - 1;
            var columnName = string.Empty;
            do
            {
                if ((columnName.Length) > 0)
                {
                    dividend--;
                }
                var modulo = dividend % 26;
                var av = (char)(modulo + 65);
                columnName = new string(av, 1) + columnName;
                dividend = (dividend - modulo) / 26;
            } while (dividend > 0);

            IndexNames.Add(index, columnName);
            return columnName;
        }

        /// <summary>
        /// 返回一个字母的字符串的列序数(如A=1)
        /// </summary>
        /// <param name="value">字母</param>
        /// <returns></returns>
        public static int ColumnNameToIndex(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return 0;
            }
            // Upper-casing lets "ab" and "AB" share one cache entry and pass the letter check.
            value = value.ToUpper();
            if (IndexNames.ContainsValue(value))
            {
                return IndexNames.FirstOrDefault(t => t.Value == value).Key;
            }
            // The pattern is anchored, so only a value made of letters alone reaches the sum below.
            if (!System.Text.RegularExpressions.Regex.IsMatch(value, "^[A-Z]+$"))
            {
                return 0;
            }
            int sum = 0;
            char[] chars = value.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                // Each letter counts 1 to 26 times its power of 26, e.g. "AB" = 1×26 + 2 = 28.
                sum += (chars[i] - 'A' + 1) * (int)Math.Pow(26, chars.Length - i - 1);
            }
            IndexNames.Add(sum, value);

            return sum;
        }

        /// <summary>
        /// Tag值是否匹配输入关键词
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="text"></param>
        /// <param name="values"></param>
        /// <returns>是否匹配,值</returns>
        public static (bool, string) GetReplaceValue<T>(string text, Dictionary<string, T> values)
        {
            if (values == null)
            {
                return (false, string.Empty);
            }
            // Brackets are stripped from both sides, so "[Name]" and "Name" match either way.
            string tv = text.TrimStart('[').TrimEnd(']');
            // Besides an equal key, ignoring case, a key matches when either side has one extra
            // leading colon, or when the text is the key plus ":" and a format containing "yyyy"
            // or "HH"; the first matching dictionary entry wins.
            var kvp = values.FirstOrDefault(k =>
            {
                string kv = k.Key.TrimStart('[').TrimEnd(']');

                if (kv.Equals(tv, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (kv.Equals(":" + tv, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (tv.Equals(":" + kv, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (tv.StartsWith(kv + ":", StringComparison.OrdinalIgnoreCase))
                {
                    if (tv.Contains("yyyy") || tv.Contains("HH"))
                    {
                        return true;
                    }
                }

                return false;

            });
            // No match leaves the default pair with a null key, which gives (false, ""); a
            // whitespace key is also treated as no match.
            if (string.IsNullOrWhiteSpace(kvp.Key))
            {
                return (false, string.Empty);
            }


            string? v = kvp.Value?.ToString();
            if (string.IsNullOrWhiteSpace(v))
            {
                return (true, v ?? string.Empty);
            }
            // For "[Date:yyyy-MM-dd]", everything after the first colon is used as the format; a
            // value that does not parse as a date is returned unchanged.
            if (tv.Contains("yyyy") || tv.Contains("HH"))
            {
                var tvIndex = tv.IndexOf(':');
                string style = tv.Substring(tvIndex + 1);
                if (DateTime.TryParse(v, out DateTime dt))
                {
                    return (true, dt.ToString(style) ?? string.Empty);
                }
            }
            return (true, v);
        }

        /// <summary>
        /// 是否总数列
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsHZ(string value)
        {
            // Lower-casing and trimming let " {SUM} " match, but a null value throws here.
            value = value.ToLower().Trim();
            if (value == "{总计}")
            {
                return true;
            }

            if (value == "{合计}")
            {
                return true;
            }

            if (value == "{sum}")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否序号列
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsXH(string value)
        {
            // Unlike IsHZ, this check is exact and case-sensitive, so "{no}" is not recognised.
            if (value == "{序号}")
            {
                return true;
            }

            if (value == "{NO}")
            {
                return true;
            }

            return false;
        }
    }
}

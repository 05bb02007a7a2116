using System.Text.RegularExpressions;

namespace DrabeNex.DccShare.Utitlity
{
    public class RegexHelper
    {
        /// <summary>
        /// 匹配花括号，解释：{ 大括号里除大括号外的任何字符 }
        /// </summary>
        public const string M_SE_DKHEN = "\\{([^\\{\\}]*)\\}";
        /// <summary>
        /// 获取花括号内的集，解释：在大括号内，但不包含此大括号的任何字符
        /// </summary>
        public const string M_SE_DKHEN_SE = "(?<=\\{)(.*)(?=\\})";
        /// <summary>
        /// 匹配方括号，[大方括号里除大方括号外的任何字符]
        /// </summary>
        public const string M_SE_ZKHEN = "\\[([^\\[\\]]*)\\]";
        /// <summary>
        /// Greedy: with "{a}{b}" it captures "a}{b", everything between the first '{' and the last
        /// '}'.
        /// </summary>
        public const string M_SE_ZKHEN_SE = "(?<=\\[)(.*)(?=\\])";
        /// <summary>
        /// Text inside parentheses without the parentheses; (?is) makes it case-insensitive and
        /// lets '.' match newlines.
        /// </summary>
        public const string M_XKH = "(?is)(?<=\\()[^\\)]+(?=\\))";


        /// <summary>
        /// 使用正则表达式获取匹配第一个字符
        /// </summary>
        /// <param name="format">原字符</param>
        /// <param name="regex">正则字符</param>
        public static string? GetFirstMatchString(string format, string regex)
        {
            var list = GetMatchString(format, regex);
            if (list == null)
                return null;
            return list.FirstOrDefault();
        }
        /// <summary>
        /// 使用正则表达式获取匹配字符
        /// </summary>
        /// <param name="format">原字符</param>
        /// <param name="regex">正则字符</param>
        public static List<string>? GetMatchString(string format, string regex)
        {
            // Blank input and no matches both return null, never an empty list.
            if (string.IsNullOrWhiteSpace(format) || string.IsNullOrWhiteSpace(regex))
                return null;
            var matches = Regex.Matches(format, regex);
            if (matches.Count == 0)
                return null;
            var list = new List<string>();
            foreach (Match match in matches)
            {
                list.Add(match.Value);
            }
            return list;
        }

        /// <summary>
        /// 根据正则表达式返回查询列表，并返回去重后的格式化字符串
        /// </summary>
        /// <param name="format"></param>
        /// <param name="regex"></param>
        public static List<string>? GetMatchString(string format, string regex, out string newFormat)
        {
            newFormat = format;
            var list = GetMatchString(format, regex);
            if (list == null || list.Count == 0)
                return list;
            var sa = list.Distinct().ToList();
            // Example: "x{a}y{a}" with M_SE_DKHEN gives ["{a}"] and newFormat "x{0}y{0}". Each
            // match is replaced once, in a single pass, by the index of its distinct value.
            newFormat = Regex.Replace(format, regex, m => "{" + sa.IndexOf(m.Value) + "}");
            return sa;
        }
    }
}

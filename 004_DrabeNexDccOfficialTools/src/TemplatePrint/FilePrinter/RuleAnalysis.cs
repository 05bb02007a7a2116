/*
 * Splits a template name into the column it reads and an optional rule: "列名|正则" takes the
 * column's value through the regular expression, and GetRuleValue(index, value) returns the match's
 * group index (0 = the whole match, empty when nothing matches). A name without '|' is the column
 * itself and its value passes unchanged. For example "日期|\d{4}" prints the year of "2024-05-01".
 */
using System.Text.RegularExpressions;

namespace DrabeNex.DccOfficialTools.TemplatePrint.FilePrinter
{
    public class RuleAnalysis
    {
        private readonly string _name;
        private string _rule = "";

        public RuleAnalysis(string name)
        {
            _name = name ?? "";
            ValueName = _name;
        }

        /// <summary>The column the name reads; set by Do.</summary>
        public string ValueName { get; private set; }

        public void Do()
        {
            var split = _name.IndexOf('|');
            ValueName = split < 0 ? _name : _name.Substring(0, split);
            _rule = split < 0 ? "" : _name.Substring(split + 1);
        }

        public string GetRuleValue(int index, string value)
        {
            if (string.IsNullOrEmpty(_rule)) return value;
            var match = Regex.Match(value ?? "", _rule);
            return match.Success && index < match.Groups.Count ? match.Groups[index].Value : "";
        }
    }
}

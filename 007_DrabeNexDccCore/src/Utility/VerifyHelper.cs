/*
 * Checks on text values. IsNumeral accepts plain decimal numbers: an optional sign, digits and an
 * optional fraction, with no group separators, exponent or surrounding text.
 */
using System.Text.RegularExpressions;

namespace DrabeNex.DccCore.Utility
{
    /// <summary>
    /// 校验辅助类
    /// </summary>
    public static class VerifyHelper
    {
        private static readonly Regex Numeral = new Regex(@"^\s*[-+]?(\d+(\.\d*)?|\.\d+)\s*$");

        /// <summary>
        /// 是否为数字
        /// </summary>
        public static bool IsNumeral(string value)
        {
            return value != null && Numeral.IsMatch(value);
        }
    }
}

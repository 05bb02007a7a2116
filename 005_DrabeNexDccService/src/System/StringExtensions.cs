/*
 * String helpers the services call without importing a namespace: the MD5 digest (lower-case hex,
 * UTF-8 unless an encoding is named) and UniformSplit, which splits text at any of the usual
 * separators (comma, semicolon, their full-width forms, '|'), trimming each part and keeping empty
 * ones, so "|r|/home" gives three parts.
 */
using System.Text;
using DrabeNex.DccService.Framework.Extensions;

namespace System
{
    public static class StringExtensions
    {
        private static readonly char[] Separators = { ',', ';', '，', '；', '|' };

        public static string ToMD5(this string value)
        {
            return value.GetMd5String(Encoding.UTF8);
        }

        public static string ToMD5(this string value, string encoding)
        {
            return value.GetMd5String(Encoding.GetEncoding(encoding));
        }

        public static string[] UniformSplit(this string value)
        {
            return (value ?? "").Split(Separators, StringSplitOptions.TrimEntries);
        }
    }
}

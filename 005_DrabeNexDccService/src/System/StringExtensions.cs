/*
 * String helpers the services call without importing a namespace: the MD5 digest (lower-case hex,
 * UTF-8 unless an encoding is named) and UniformSplit, which splits a list typed with any of the
 * usual separators (comma, semicolon, their full-width forms, '|', white space).
 */
using System.Text;
using DrabeNex.DccService.Framework.Extensions;

namespace System
{
    public static class StringExtensions
    {
        private static readonly char[] Separators = { ',', ';', '，', '；', '|', ' ', '\t', '\r', '\n' };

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
            return (value ?? "").Split(Separators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }
    }
}

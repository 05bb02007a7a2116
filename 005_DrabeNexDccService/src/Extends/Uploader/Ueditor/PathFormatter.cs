/*
 * Expands the editor's path formats into a relative save path without the extension. {yyyy} {yy}
 * {mm} {dd} {hh} {ii} {ss} are the local date and time, {time} the Unix time in milliseconds,
 * {rand:n} n random digits and {filename} the original name without its extension.
 */
using System.Text.RegularExpressions;

namespace DrabeNex.DccService.Extends.Uploader.Ueditor
{
    public static class PathFormatter
    {
        private static readonly Regex RandPattern = new(@"\{rand:(\d+)\}", RegexOptions.Compiled);

        public static string Format(string pathFormat, string originalFileName)
        {
            if (string.IsNullOrWhiteSpace(pathFormat))
                pathFormat = "upload/{yyyy}{mm}{dd}/{time}{rand:6}";

            var now = DateTime.Now;
            var name = Path.GetFileNameWithoutExtension(originalFileName.Replace('\\', '/').Split('/').Last());
            name = string.Concat(name.Where(c => !Path.GetInvalidFileNameChars().Contains(c) && c != '\\')).Trim('.');

            pathFormat = RandPattern.Replace(pathFormat, match =>
            {
                var length = int.TryParse(match.Groups[1].Value, out var n) ? Math.Clamp(n, 1, 18) : 6;
                return string.Concat(Enumerable.Range(0, length).Select(_ => (char)('0' + Random.Shared.Next(10))));
            });

            return pathFormat
                .Replace("{filename}", name)
                .Replace("{time}", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString())
                .Replace("{yyyy}", now.ToString("yyyy"))
                .Replace("{yy}", now.ToString("yy"))
                .Replace("{mm}", now.ToString("MM"))
                .Replace("{dd}", now.ToString("dd"))
                .Replace("{hh}", now.ToString("HH"))
                .Replace("{ii}", now.ToString("mm"))
                .Replace("{ss}", now.ToString("ss"));
        }
    }
}

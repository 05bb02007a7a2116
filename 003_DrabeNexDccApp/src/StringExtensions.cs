/*
 * String helpers of the client, in its root namespace so every part of it sees them: regex test,
 * a cache-busting tick on addresses, and a server address turned into local folder names.
 */
using System.Text.RegularExpressions;

namespace DrabeNex.DccApp
{
    public static class StringExtensions
    {
        /// <summary>True when the pattern matches somewhere in s (case ignored by default); false for null.</summary>
        public static bool RegexMatch(this string s, string regex, bool ignoreCase = true)
        {
            if (s == null || string.IsNullOrEmpty(regex)) return false;
            return Regex.IsMatch(s, regex, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
        }

        /// <summary>
        /// The address with a query parameter _t set to the current ticks (replacing an earlier one),
        /// so a reload is not answered from the cache; the fragment stays at the end.
        /// </summary>
        public static string AppendTick(this string url)
        {
            if (string.IsNullOrEmpty(url)) return url;
            var fragment = "";
            var hash = url.IndexOf('#');
            if (hash >= 0)
            {
                fragment = url.Substring(hash);
                url = url.Substring(0, hash);
            }
            url = Regex.Replace(url, @"([?&])_t=\d*(&|$)", m => m.Groups[2].Value == "&" ? m.Groups[1].Value : "");
            url = url.TrimEnd('?', '&');
            return url + (url.Contains("?") ? "&" : "?") + "_t=" + DateTime.Now.Ticks + fragment;
        }

        /// <summary>
        /// The folder names for a server address: its host, its port when one is written, then its
        /// path segments; e.g. "http://10.0.0.5:5000/dcc" gives ["10.0.0.5", "5000", "dcc"]. Characters
        /// not allowed in file names become "_". An address without a scheme is read as http.
        /// </summary>
        public static IEnumerable<string> UrlToDirectories(this string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return Array.Empty<string>();
            var text = url.Trim();
            if (!text.Contains("://")) text = "http://" + text;
            if (!Uri.TryCreate(text, UriKind.Absolute, out var uri))
            {
                return new[] { Clean(url.Trim()) };
            }
            var parts = new List<string> { Clean(uri.Host) };
            if (!uri.IsDefaultPort || Regex.IsMatch(text, @"^[a-z]+://[^/]+:\d+", RegexOptions.IgnoreCase)) parts.Add(uri.Port.ToString());
            parts.AddRange(uri.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(p => Clean(Uri.UnescapeDataString(p))));
            return parts.Where(p => p.Length > 0).ToList();
        }

        /// <summary>UrlToDirectories joined into one relative path ("10.0.0.5/5000/dcc" on Linux).</summary>
        public static string UrlToDirectory(this string url)
        {
            var parts = url.UrlToDirectories().ToArray();
            return parts.Length == 0 ? "" : Path.Combine(parts);
        }

        private static string Clean(string name)
        {
            var invalid = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalid.Contains(c) || c == ':' ? '_' : c).ToArray()).Trim('.', ' ');
        }
    }
}

/*
 * Reads HTML fragments: the src addresses of its img tags, in document order.
 */
using System.Text.RegularExpressions;

namespace DrabeNex.DccService.Framework.Utility
{
    public static class HtmlUtility
    {
        private static readonly Regex ImageSrc = new Regex(@"<img\b[^>]*?\bsrc\s*=\s*[""']?([^""'\s>]+)", RegexOptions.IgnoreCase);

        public static string[] GetHtmlImageUrlList(string html)
        {
            return ImageSrc.Matches(html ?? "").Select(m => m.Groups[1].Value).ToArray();
        }
    }
}

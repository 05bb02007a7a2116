/*
 * The tab headers of the admin detail pages: one list item whose link opens the tab pane with the
 * given id. It sits in the namespace the compiled views import for their HTML helpers.
 */
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;

namespace Microsoft.AspNetCore.Mvc.Rendering
{
    public static class TabHtmlHelperExtensions
    {
        /// <summary>
        /// 选项卡标题：selected 时加上 activeClass，disabled 时不可点击，extra 为附加的 HTML 属性
        /// </summary>
        public static IHtmlContent TabFor(this IHtmlHelper html, string text, string target, string icon,
            string activeClass = "active", bool selected = false, bool disabled = false, string extra = "")
        {
            var encoder = HtmlEncoder.Default;
            var css = (selected ? activeClass : "") + (disabled ? " disabled" : "");
            return new HtmlString($"<li class=\"{encoder.Encode(css.Trim())}\" {extra}><a href=\"{encoder.Encode(target)}\" data-toggle=\"tab\"><i class=\"{encoder.Encode(icon)}\"></i> {encoder.Encode(text)}</a></li>");
        }
    }
}

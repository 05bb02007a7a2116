/*
 * The documentation of one member, read from a <member> element of a .NET XML documentation file:
 * the ID ("M:Ns.Type.Method(System.String)") split into kind, declaring type, name and parameter
 * signature, and its summary, returns and param texts with blanks collapsed.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    public sealed class MemberDoc
    {
        /// <summary>
        /// 成员类型（由ID前缀决定，如 M 为方法）
        /// </summary>
        public MemberDocKind Kind { get; private set; }

        /// <summary>
        /// 所属类型的完整名称（类型本身时为其自身名称）
        /// </summary>
        public string TypeName { get; private set; } = string.Empty;

        /// <summary>
        /// 成员名称，构造函数为 #ctor
        /// </summary>
        public string Name { get; private set; } = string.Empty;

        /// <summary>
        /// ID中的参数签名，如 (System.String)，无参数时为空
        /// </summary>
        public string Signature { get; private set; } = string.Empty;

        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary { get; private set; } = string.Empty;

        /// <summary>
        /// 返回值说明
        /// </summary>
        public string Returns { get; private set; } = string.Empty;

        /// <summary>
        /// 参数名称及说明，按文档中的顺序
        /// </summary>
        public List<(string Name, string Text)> Params { get; } = new List<(string Name, string Text)>();

        /// <summary>
        /// 解析一个 member 元素，name 属性缺失或前缀无法识别时返回 null
        /// </summary>
        /// <param name="member">XML文档中的 member 元素</param>
        /// <returns>成员文档</returns>
        public static MemberDoc? Parse(XElement member)
        {
            var id = (string?)member.Attribute("name");
            if (id == null || id.Length < 3 || id[1] != ':' || !Enum.IsDefined(typeof(MemberDocKind), (int)id[0]))
            {
                return null;
            }
            // Parameters (and a conversion's "~ReturnType") follow the name and may contain dots.
            var end = id.IndexOfAny(new[] { '(', '~' });
            var path = id.Substring(2, (end < 0 ? id.Length : end) - 2);
            var dot = path.LastIndexOf('.');
            var doc = new MemberDoc
            {
                Kind = (MemberDocKind)id[0],
                TypeName = id[0] == 'T' ? path : path.Substring(0, Math.Max(dot, 0)),
                Name = path.Substring(dot + 1),
                Signature = end < 0 ? string.Empty : id.Substring(end),
                Summary = ToText(member.Element("summary")),
                Returns = ToText(member.Element("returns")),
            };
            doc.Params.AddRange(member.Elements("param").Select(p => ((string?)p.Attribute("name") ?? string.Empty, ToText(p))));
            return doc;
        }

        // An empty tag (see, paramref) is shown as code by the last part of its cref or name.
        private static string ToText(XElement? element)
        {
            static string Show(XNode node)
            {
                if (node is XText text) return text.Value;
                var e = node as XElement;
                var name = e is { IsEmpty: true } ? (string?)e.Attribute("cref") ?? (string?)e.Attribute("name") ?? (string?)e.Attribute("langword") : null;
                return name == null ? " " : $"`{name.Split('(')[0].Split('.').Last()}`";
            }
            return element == null ? string.Empty : Regex.Replace(string.Concat(element.DescendantNodes().Select(Show)), @"\s+", " ").Trim();
        }
    }
}

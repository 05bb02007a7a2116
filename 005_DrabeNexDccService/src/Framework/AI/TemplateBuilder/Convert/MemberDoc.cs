/*
 * The documentation of one member, read from a <member> element of a .NET XML documentation file.
 * The ID ("M:Ns.Type.Method(System.String)") is split into kind, declaring type, member name and
 * parameter signature; summary, remarks, returns and param texts are flattened to Markdown-ready
 * text with blanks collapsed (see, paramref and c become inline code, para and br line breaks).
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    public sealed class MemberDoc
    {
        private MemberDoc(MemberDocKind kind, string id)
        {
            this.Kind = kind;
            this.Id = id;
            // Parameters and a conversion operator's "~ReturnType" follow the member name, and may
            // themselves contain dots, so they are cut off before looking for the last dot.
            var end = id.IndexOfAny(new[] { '(', '~' });
            var path = end < 0 ? id : id.Substring(0, end);
            this.Signature = end < 0 ? string.Empty : id.Substring(end);
            if (kind == MemberDocKind.Type || kind == MemberDocKind.Namespace)
            {
                this.TypeName = path;
                this.Name = path.Substring(path.LastIndexOf('.') + 1);
            }
            else
            {
                var dot = path.LastIndexOf('.');
                this.TypeName = dot < 0 ? string.Empty : path.Substring(0, dot);
                this.Name = path.Substring(dot + 1);
            }
        }

        /// <summary>
        /// 成员类型（由ID前缀决定，如 M 为方法）
        /// </summary>
        public MemberDocKind Kind { get; }

        /// <summary>
        /// 去掉前缀的完整ID，如 Ns.Type.Method(System.String)
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// 所属类型的完整名称（类型本身时为其自身名称）
        /// </summary>
        public string TypeName { get; }

        /// <summary>
        /// 成员名称，构造函数为 #ctor
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// ID中的参数签名，如 (System.String)，无参数时为空
        /// </summary>
        public string Signature { get; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary { get; private set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; private set; } = string.Empty;

        /// <summary>
        /// 返回值说明
        /// </summary>
        public string Returns { get; private set; } = string.Empty;

        /// <summary>
        /// 参数名称及说明，按文档中的顺序
        /// </summary>
        public IList<(string Name, string Text)> Params { get; } = new List<(string Name, string Text)>();

        /// <summary>
        /// 解析一个 member 元素，name 属性缺失或前缀无法识别时返回 null
        /// </summary>
        /// <param name="member">XML文档中的 member 元素</param>
        /// <returns>成员文档</returns>
        public static MemberDoc? Parse(XElement member)
        {
            var name = (string?)member.Attribute("name");
            if (name == null || name.Length < 3 || name[1] != ':' || !Enum.IsDefined(typeof(MemberDocKind), (int)name[0]))
            {
                return null;
            }
            var doc = new MemberDoc((MemberDocKind)name[0], name.Substring(2))
            {
                Summary = ToText(member.Element("summary")),
                Remarks = ToText(member.Element("remarks")),
                Returns = ToText(member.Element("returns")),
            };
            foreach (var param in member.Elements("param"))
            {
                doc.Params.Add(((string?)param.Attribute("name") ?? string.Empty, ToText(param)));
            }
            return doc;
        }

        private static string ToText(XElement? element)
        {
            if (element == null)
            {
                return string.Empty;
            }
            var text = new StringBuilder();
            Append(text, element);
            // Line breaks written for para and br survive; runs of blanks around them do not.
            var lines = text.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0);
            return string.Join("\n", lines);
        }

        private static void Append(StringBuilder text, XElement element)
        {
            foreach (var node in element.Nodes())
            {
                if (node is XText t)
                {
                    text.Append(Regex.Replace(t.Value, @"\s+", " "));
                    continue;
                }
                if (node is not XElement e)
                {
                    continue;
                }
                switch (e.Name.LocalName)
                {
                    case "see":
                    case "seealso":
                        // A cref such as "M:Ns.Type.Method(System.String)" is shown by its last
                        // name part; langword and href are shown as they are written.
                        var cref = (string?)e.Attribute("cref");
                        var shown = e.Value.Length > 0 ? e.Value
                            : cref != null ? Regex.Replace(cref, @"^\w:|\(.*$", "").Split('.').Last()
                            : (string?)e.Attribute("langword") ?? (string?)e.Attribute("href") ?? string.Empty;
                        text.Append('`').Append(shown).Append('`');
                        break;
                    case "paramref":
                    case "typeparamref":
                        text.Append('`').Append((string?)e.Attribute("name")).Append('`');
                        break;
                    case "c":
                        text.Append('`').Append(e.Value.Trim()).Append('`');
                        break;
                    case "para":
                    case "br":
                        text.Append('\n');
                        Append(text, e);
                        text.Append('\n');
                        break;
                    default:
                        Append(text, e);
                        break;
                }
            }
        }
    }
}

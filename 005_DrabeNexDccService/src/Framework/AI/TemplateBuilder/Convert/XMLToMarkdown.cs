/*
 * Turns a .NET XML documentation file into Markdown: the assembly as title, a heading per type with
 * its summary, then each member with its summary, parameters and return. Where the assembly is
 * loaded, non-public types and members are left out and a module's MADescription is its heading.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    /// <summary>
    /// XML文档转Markdown
    /// </summary>
    public static class XMLToMarkdown
    {
        /// <summary>
        /// 读取程序集的XML文档，生成Markdown并写入 writer
        /// </summary>
        /// <param name="assemblyName">程序集名称（不含扩展名）</param>
        /// <param name="writer">Markdown输出</param>
        /// <param name="xmlPath">XML文档路径</param>
        public static void Convert(string assemblyName, StreamWriter writer, string xmlPath)
        {
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
            var docs = XDocument.Load(xmlPath).Descendants("member").Select(MemberDoc.Parse).OfType<MemberDoc>()
                .Where(d => d.Kind is not (MemberDocKind.Namespace or MemberDocKind.ErrorString));
            var markdown = new MarkdownDocument();
            markdown.AddHeader(1, assemblyName);
            foreach (var group in docs.GroupBy(d => d.TypeName).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                var type = assembly?.GetType(group.Key);
                if (type is { IsVisible: false })
                {
                    continue;
                }
                var description = type?.GetCustomAttribute<MADescriptionAttribute>()?.Description;
                markdown.AddHeader(2, string.IsNullOrWhiteSpace(description) ? group.Key : description);
                foreach (var doc in group.OrderBy(d => d.Kind != MemberDocKind.Type))
                {
                    if (doc.Kind != MemberDocKind.Type)
                    {
                        var name = doc.Name == "#ctor" ? ".ctor" : doc.Name.Split('`')[0];
                        if (type != null && type.GetMember(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Length == 0)
                        {
                            continue;
                        }
                        // (System.Nullable{System.Int32}) is shown as (Nullable{Int32}).
                        markdown.AddHeader(3, name + Regex.Replace(doc.Signature, @"[\w`]+\.", ""));
                    }
                    AddParagraph(markdown, doc.Summary);
                    markdown.AddList(ListKind.Unordered, doc.Params.Select(p => (MarkdownText)$"`{p.Name}`：{p.Text}"));
                    AddParagraph(markdown, doc.Returns.Length > 0 ? "返回：" + doc.Returns : string.Empty);
                }
            }
            writer.Write(markdown.ToString());
            writer.Flush();
        }

        private static void AddParagraph(MarkdownDocument markdown, string text)
        {
            if (text.Length > 0)
            {
                markdown.AddNewline();
                markdown.AddText(text);
                markdown.AddNewline(2);
            }
        }
    }
}

/*
 * Turns a .NET XML documentation file into Markdown: a heading per type with its summary, then each
 * member with its summary, parameters and return. When the assembly is already loaded, or its DLL
 * lies beside the XML file, types and members are matched by reflection, so non-public ones are
 * left out and parameter and return types are shown. Otherwise the file is written from the XML alone.
 */
using System.Reflection;
using System.Xml.Linq;

namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    /// <summary>
    /// XML文档转Markdown
    /// </summary>
    public static class XMLToMarkdown
    {
        private const BindingFlags Declared = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        /// <summary>
        /// 读取程序集的XML文档，生成Markdown并写入 writer
        /// </summary>
        /// <param name="assemblyName">程序集名称（不含扩展名）</param>
        /// <param name="writer">Markdown输出</param>
        /// <param name="xmlPath">XML文档路径</param>
        public static void Convert(string assemblyName, StreamWriter writer, string xmlPath)
        {
            assemblyName = assemblyName.Trim();
            var docs = (XDocument.Load(xmlPath).Root?.Element("members")?.Elements("member") ?? Enumerable.Empty<XElement>())
                .Select(MemberDoc.Parse)
                .OfType<MemberDoc>()
                .Where(d => d.Kind != MemberDocKind.Namespace && d.Kind != MemberDocKind.ErrorString)
                .ToList();
            var assembly = LoadAssembly(assemblyName, xmlPath);
            var markdown = new MarkdownTypeWriter();
            foreach (var group in docs.GroupBy(d => d.TypeName).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                var typeDocs = group.ToList();
                var typeDoc = typeDocs.FirstOrDefault(d => d.Kind == MemberDocKind.Type);
                if (typeDoc == null)
                {
                    // Members of an undocumented type still get a heading of their own.
                    typeDoc = MemberDoc.Parse(new XElement("member", new XAttribute("name", "T:" + group.Key)))!;
                    typeDocs.Insert(0, typeDoc);
                }
                DocumentedType? type = null;
                try
                {
                    var reflected = assembly == null ? null : FindType(assembly, typeDoc.Id);
                    if (reflected != null && !reflected.IsVisible)
                    {
                        continue;
                    }
                    type = reflected == null ? null : Document(reflected, typeDoc, typeDocs);
                }
                catch (Exception)
                {
                    // A type whose members cannot be loaded (missing dependency) is written from
                    // the XML alone.
                }
                markdown.Write(assemblyName, (type?.Type.Item1.Name ?? typeDoc.Name).Split('`')[0], typeDocs, type);
            }
            writer.Write(markdown.ToString());
            writer.Flush();
        }

        private static Assembly? LoadAssembly(string name, string xmlPath)
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => string.Equals(a.GetName().Name, name, StringComparison.OrdinalIgnoreCase));
            if (loaded != null)
            {
                return loaded;
            }
            var dll = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(xmlPath)) ?? string.Empty, name + ".dll");
            try
            {
                return File.Exists(dll) ? Assembly.LoadFrom(dll) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Type? FindType(Assembly assembly, string docName)
        {
            // Doc IDs join nested types with dots where reflection uses '+', so the dots are turned
            // into '+' one at a time from the right until a type is found.
            var name = docName;
            while (true)
            {
                var type = assembly.GetType(name, false);
                var dot = name.LastIndexOf('.');
                if (type != null || dot < 0)
                {
                    return type;
                }
                name = name.Substring(0, dot) + "+" + name.Substring(dot + 1);
            }
        }

        private static DocumentedType Document(Type type, MemberDoc typeDoc, List<MemberDoc> docs)
        {
            var members = new Dictionary<string, MemberInfo>();
            foreach (var member in type.GetMembers(Declared))
            {
                var id = MemberId(member, typeDoc.Id);
                if (id != null)
                {
                    members.TryAdd(id, member);
                }
            }
            var methods = new List<(MethodBase, MemberDoc)>();
            var properties = new List<(PropertyInfo, MemberDoc)>();
            var fields = new List<(FieldInfo, MemberDoc)>();
            var events = new List<(EventInfo, MemberDoc)>();
            foreach (var doc in docs)
            {
                var key = (char)doc.Kind + ":" + doc.Id;
                if (!members.TryGetValue(key, out var member))
                {
                    // Where the computed ID differs (unusual generic signatures), a member is still
                    // matched by name if exactly one public member has that name.
                    var byName = members.Where(m => WithoutSignature(m.Key) == WithoutSignature(key)).Take(2).ToList();
                    member = byName.Count == 1 ? byName[0].Value : null;
                }
                switch (member)
                {
                    case MethodBase m: methods.Add((m, doc)); break;
                    case PropertyInfo p: properties.Add((p, doc)); break;
                    case FieldInfo f: fields.Add((f, doc)); break;
                    case EventInfo e: events.Add((e, doc)); break;
                }
            }
            return new DocumentedType((type, typeDoc), methods, properties, fields, events);
        }

        private static string WithoutSignature(string id)
        {
            var end = id.IndexOfAny(new[] { '(', '~' });
            return end < 0 ? id : id.Substring(0, end);
        }

        private static string? MemberId(MemberInfo member, string typeName)
        {
            switch (member)
            {
                case ConstructorInfo c:
                    return $"M:{typeName}.{(c.IsStatic ? "#cctor" : "#ctor")}{Params(c.GetParameters())}";
                case MethodInfo m:
                    var id = $"M:{typeName}.{m.Name}{(m.IsGenericMethodDefinition ? "``" + m.GetGenericArguments().Length : "")}{Params(m.GetParameters())}";
                    return m.Name is "op_Implicit" or "op_Explicit" ? id + "~" + DocName(m.ReturnType) : id;
                case PropertyInfo p:
                    return $"P:{typeName}.{p.Name}{Params(p.GetIndexParameters())}";
                case FieldInfo f:
                    return $"F:{typeName}.{f.Name}";
                case EventInfo e:
                    return $"E:{typeName}.{e.Name}";
                default:
                    return null;
            }
        }

        private static string Params(ParameterInfo[] parameters)
        {
            return parameters.Length == 0 ? string.Empty : "(" + string.Join(",", parameters.Select(p => DocName(p.ParameterType))) + ")";
        }

        // A type as the documentation ID writes it: System.Nullable{System.Int32}, ``0, System.String@.
        private static string DocName(Type type)
        {
            if (type.IsGenericParameter)
            {
                return (type.DeclaringMethod != null ? "``" : "`") + type.GenericParameterPosition;
            }
            if (type.HasElementType)
            {
                var element = DocName(type.GetElementType()!);
                return type.IsByRef ? element + "@"
                    : type.IsPointer ? element + "*"
                    : type.IsSZArray ? element + "[]"
                    : element + "[" + string.Join(",", Enumerable.Repeat("0:", type.GetArrayRank())) + "]";
            }
            if (!type.IsGenericType || type.IsGenericTypeDefinition)
            {
                return (type.FullName ?? type.Name).Replace('+', '.');
            }
            var name = (type.GetGenericTypeDefinition().FullName ?? type.Name).Replace('+', '.');
            return name.Substring(0, name.LastIndexOf('`')) + "{" + string.Join(",", type.GetGenericArguments().Select(DocName)) + "}";
        }

        // A type as a reader would write it: Int32?, List<String>, String[].
        private static string ShortName(Type type)
        {
            if (Nullable.GetUnderlyingType(type) is Type underlying)
            {
                return ShortName(underlying) + "?";
            }
            if (type.HasElementType)
            {
                var element = ShortName(type.GetElementType()!);
                return type.IsArray ? element + "[" + new string(',', type.GetArrayRank() - 1) + "]" : element;
            }
            var tick = type.Name.IndexOf('`');
            return !type.IsGenericType || tick < 0 ? type.Name
                : type.Name.Substring(0, tick) + "<" + string.Join(", ", type.GetGenericArguments().Select(ShortName)) + ">";
        }

        // Writes one type as Markdown: the kennel title once, the type heading and summary, then its members.
        private sealed class MarkdownTypeWriter : ITypeWriter
        {
            private readonly MarkdownDocument _doc = new MarkdownDocument();
            private string? _kennel;

            // type is null when no reflection information is available; every doc is then written.
            public void Write(string kennel, string module, List<MemberDoc> docs, DocumentedType? type)
            {
                if (kennel != _kennel)
                {
                    _kennel = kennel;
                    _doc.AddHeader(1, kennel);
                    _doc.AddNewline();
                }
                var typeDoc = docs.First(d => d.Kind == MemberDocKind.Type);
                var description = type?.Type.Item1.GetCustomAttribute<MADescriptionAttribute>()?.Description;
                _doc.AddHeader(2, string.IsNullOrWhiteSpace(description) ? module : description);
                _doc.AddNewline();
                _doc.AddText($"`{typeDoc.Id}`");
                _doc.AddNewline(2);
                AddParagraphs(typeDoc.Summary);
                AddParagraphs(typeDoc.Remarks);
                foreach (var doc in docs.Where(d => d.Kind != MemberDocKind.Type))
                {
                    MemberInfo? member = null;
                    if (type != null)
                    {
                        member = type.Methods.Where(m => m.Item2 == doc).Select(m => (MemberInfo)m.Item1)
                            .Concat(type.Properties.Where(p => p.Item2 == doc).Select(p => p.Item1))
                            .Concat(type.Field.Where(f => f.Item2 == doc).Select(f => f.Item1))
                            .Concat(type.Event.Where(e => e.Item2 == doc).Select(e => e.Item1))
                            .FirstOrDefault();
                        if (member == null)
                        {
                            // Documented but not public (or no longer there): not part of the API.
                            continue;
                        }
                    }
                    AddMember(doc, member, module);
                }
            }

            private void AddMember(MemberDoc doc, MemberInfo? member, string module)
            {
                var parameters = (member as MethodBase)?.GetParameters() ?? (member as PropertyInfo)?.GetIndexParameters();
                var isConstructor = doc.Name is "#ctor" or "#cctor";
                // "First``1" is shown as First; a reader sees the type parameters in the list below.
                var name = isConstructor ? module : doc.Name.Split('`')[0];
                var signature = parameters == null
                    ? (doc.Kind == MemberDocKind.Method && doc.Signature.Length == 0 ? "()" : doc.Signature)
                    : parameters.Length == 0 && member is PropertyInfo ? string.Empty
                    : "(" + string.Join(", ", parameters.Select(p => p.Name)) + ")";
                var label = isConstructor ? "构造函数" : doc.Kind switch
                {
                    MemberDocKind.Method => "方法",
                    MemberDocKind.Property => "属性",
                    MemberDocKind.Field => "字段",
                    _ => "事件",
                };
                _doc.AddHeader(3, $"{label} {name}{signature}");
                _doc.AddNewline();
                AddParagraphs(doc.Summary);
                AddParagraphs(doc.Remarks);

                // With reflection every parameter is listed with its type; otherwise the param tags.
                var items = parameters == null
                    ? doc.Params.Select(p => $"`{p.Name}`：{OneLine(p.Text)}")
                    : parameters.Select(p => $"`{p.Name}` (`{ShortName(p.ParameterType)}`)：{OneLine(doc.Params.FirstOrDefault(d => d.Name == p.Name).Text)}");
                var list = items.Select(i => (MarkdownText)i).ToList();
                if (list.Count > 0)
                {
                    _doc.AddText("**参数**");
                    _doc.AddNewline(2);
                    _doc.AddList(ListKind.Unordered, list);
                    _doc.AddNewline();
                }

                var valueType = member switch
                {
                    MethodInfo m => m.ReturnType,
                    PropertyInfo p => p.PropertyType,
                    FieldInfo f when !f.FieldType.IsEnum || f.FieldType != f.DeclaringType => f.FieldType,
                    EventInfo e => e.EventHandlerType,
                    _ => null,
                };
                if (valueType == typeof(void))
                {
                    valueType = null;
                }
                if (valueType != null || doc.Returns.Length > 0)
                {
                    var typeText = valueType == null ? string.Empty : $" `{ShortName(valueType)}`";
                    var text = doc.Returns.Length == 0 ? string.Empty : "：" + OneLine(doc.Returns);
                    _doc.AddText($"**{(member is MethodInfo || member == null ? "返回" : "类型")}**{typeText}{text}");
                    _doc.AddNewline(2);
                }
            }

            private void AddParagraphs(string text)
            {
                if (text.Length > 0)
                {
                    _doc.AddText(text.Replace("\n", "\n\n"));
                    _doc.AddNewline(2);
                }
            }

            private static string OneLine(string? text)
            {
                return (text ?? string.Empty).Replace("\n", " ");
            }

            public override string ToString()
            {
                return _doc.ToString();
            }
        }
    }
}

/*
 * Builds Markdown in one in-memory string writer. Each Add method appends its fragment in call
 * order, and ToString returns everything written so far. Only headers, list items and table rows
 * end with a newline. Text, images and XML blocks do not, so callers must use AddNewline to
 * separate them.
 */
namespace DrabeNex.DccService.Framework.AI.TemplateBuilder.Convert
{
    public sealed class MarkdownDocument
    {
        StringWriter _output;

        public MarkdownDocument()
        {
            _output = new StringWriter();
        }

        public void AddHeader(int level, MarkdownText text)
        {
            // A negative level makes the string constructor throw, and a level of zero writes no
            // hash marks.
            _output.Write(new string('#', level));
            _output.Write(' ');
            _output.WriteLine(text);
        }

        public void AddNewline(int count = 1)
        {
            _output.Write(new string('\n', count));
        }

        public void AddList(ListKind kind, IEnumerable<MarkdownText> elements)
        {
            var elementNumber = 0;
            foreach (var element in elements)
            {
                // Ordered numbering starts at zero, giving "0.", "1." and so on; every other kind
                // gets an asterisk bullet.
                _output.Write(kind != ListKind.Ordered ? "*" : $"{elementNumber++}.");
                _output.Write(' ');
                _output.WriteLine(element);
            }
        }

        public void AddTable(ICollection<MarkdownText> header, IList<IList<MarkdownText>> table)
        {
            var head = "";
            foreach (var tex in header)
            {
                head = head + tex.ToString() + "|";

            }
            // Only the trailing separator is removed, so pipes in the cells' own text stay.
            if (head.Length > 0) head = head.Substring(0, head.Length - 1);
            _output.WriteLine("|" + head + "|");
            // Each dash run is two shorter than its header text, with a minimum of three: "Name"
            // gives three dashes and "Description" gives nine.
            var line = string.Join(" | ", header.Select(row => new string('-', row.Text.Length - 2 < 3 ? 3 : row.Text.Length - 2)));
            line = line.Trim('|');
            _output.WriteLine("|" + line + "|");

            foreach (var row in table)
            {
                var content=string.Empty;
                foreach (var tex in row)
                {
                    content = content + tex.ToString() + "|";

                }
                // Rows are joined the same way as the header, but only the final separator is
                // removed, with no check that their cell count matches it.
                if (content.Length > 0) content = content.Substring(0, content.Length - 1);
                _output.WriteLine("|" + content + "|");
            }
        }

        public void AddText(IEnumerable<MarkdownText> texts)
        {
            foreach (var text in texts)
            {
                AddText(text);
            }
        }

        public void AddText(MarkdownText text)
        {
            _output.Write(text);
        }

        public void AddImage(MarkdownText altText, string href)
        {
            _output.Write('!');
            _output.Write('[');
            _output.Write(altText);
            _output.Write(']');
            _output.Write('(');
            _output.Write(href);
            _output.Write(')');
        }

        public void AddXML(string xml)
        {
            _output.Write("\n\n```xml\n");
            _output.Write(xml);
            _output.Write("\n```");
        }

        public override string ToString()
        {
            return _output.ToString();
        }
    }
}

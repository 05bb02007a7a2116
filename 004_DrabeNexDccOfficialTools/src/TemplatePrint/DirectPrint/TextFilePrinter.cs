/*
 * Prints a text file (UTF-8, or as its byte-order mark says) inside the page margins, line by line:
 * a line wider than the margins wraps, and the text goes on over as many pages as it needs.
 */
namespace DrabeNex.DccOfficialTools.TemplatePrint.DirectPrint
{
    public static class TextFilePrinter
    {
        public static bool PrintTextFileWithOptions(string filePath, string printerName)
        {
            if (!File.Exists(filePath)) return false;
            var lines = File.ReadAllText(filePath).Replace("\r\n", "\n").Split('\n');
            var next = 0;
            string? rest = null;
            using var font = new Font("宋体", 10.5F);
            // Text is measured in points on a bitmap: Mono measures wrongly on a printer page.
            using var bitmap = new Bitmap(1, 1);
            using var measure = Graphics.FromImage(bitmap);
            measure.PageUnit = GraphicsUnit.Point;
            return PrintJob.Run(filePath, printerName, e =>
            {
                // Points, not the page's hundredths of an inch: Mono's printing places text at its
                // coordinates read as points whatever the page unit (lines and images are right).
                var g = e.Graphics!;
                g.PageUnit = GraphicsUnit.Point;
                var area = new RectangleF(e.MarginBounds.X * 0.72F, e.MarginBounds.Y * 0.72F, e.MarginBounds.Width * 0.72F, e.MarginBounds.Height * 0.72F);
                var lineHeight = font.GetHeight(measure);
                for (var y = (float)area.Top; (rest != null || next < lines.Length) && y + lineHeight <= area.Bottom; y += lineHeight)
                {
                    var line = rest ?? lines[next++];
                    var fits = Fitting(measure, line, font, area.Width);
                    g.DrawString(line.Substring(0, fits), font, Brushes.Black, area.Left, y);
                    rest = fits < line.Length ? line.Substring(fits) : null;
                }
                e.HasMorePages = rest != null || next < lines.Length;
            });
        }

        /// <summary>How many leading characters of line fit in width (at least one).</summary>
        private static int Fitting(Graphics g, string line, Font font, float width)
        {
            int low = 1, high = line.Length;
            if (high == 0 || g.MeasureString(line, font).Width <= width) return line.Length;
            while (low < high)
            {
                var middle = (low + high + 1) / 2;
                if (g.MeasureString(line.Substring(0, middle), font).Width <= width) low = middle;
                else high = middle - 1;
            }
            return low;
        }
    }
}

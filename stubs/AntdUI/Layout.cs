// Stand-in for AntdUI's layout panels (package not served): GridPanel places its children in the
// cells of Span, StackPanel side by side ItemSize wide. Children are placed in the order the designer
// adds them, last added first, as AntdUI does.
using System.Globalization;

namespace AntdUI
{
    /// <summary>
    /// Rows are separated by ';', cells by spaces; a cell is pixels ("100") or a percentage of what
    /// the pixel cells leave ("50%"). Rows share the height equally; each child keeps its Margin.
    /// </summary>
    public class GridPanel : System.Windows.Forms.Panel
    {
        private string _span = "50% 50%;50% 50%";

        public string Span
        {
            get => _span;
            set { _span = value ?? ""; PerformLayout(); }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            var rows = _span.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (rows.Length == 0) return;
            var children = Controls.Cast<Control>().Reverse().ToList();
            var area = DisplayRectangle;
            var rowHeight = area.Height / (float)rows.Length;
            var index = 0;
            for (var r = 0; r < rows.Length; r++)
            {
                var cells = rows[r].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var fixedWidth = cells.Where(c => !c.EndsWith("%")).Sum(c => float.Parse(c, CultureInfo.InvariantCulture));
                var x = (float)area.X;
                foreach (var cell in cells)
                {
                    var width = cell.EndsWith("%") ? (area.Width - fixedWidth) * float.Parse(cell.TrimEnd('%'), CultureInfo.InvariantCulture) / 100F : float.Parse(cell, CultureInfo.InvariantCulture);
                    if (index < children.Count)
                    {
                        var child = children[index++];
                        var m = child.Margin;
                        child.Bounds = Rectangle.Round(new RectangleF(x + m.Left, area.Y + r * rowHeight + m.Top,
                            width - m.Horizontal, rowHeight - m.Vertical));
                    }
                    x += width;
                }
            }
        }
    }

    /// <summary>Children side by side, each ItemSize pixels wide, from the right when RightToLeft is on.</summary>
    public class StackPanel : System.Windows.Forms.Panel
    {
        private string _itemSize = "";

        public string ItemSize
        {
            get => _itemSize;
            set { _itemSize = value ?? ""; PerformLayout(); }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            var area = DisplayRectangle;
            var fromRight = RightToLeft == RightToLeft.Yes;
            var x = fromRight ? area.Right : area.X;
            foreach (var child in Controls.Cast<Control>().Reverse())
            {
                var m = child.Margin;
                var width = int.TryParse(_itemSize, out var size) ? size : child.Width;
                if (fromRight) x -= width + m.Horizontal;
                child.Bounds = new Rectangle(x + m.Left, area.Y + m.Top, width, area.Height - m.Vertical);
                if (!fromRight) x += width + m.Horizontal;
            }
        }
    }
}

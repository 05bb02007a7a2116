/*
 * Annotation tool that writes text: the press marks where the text starts; on release the user
 * types the text (a small prompt over the annotation window), which is drawn in the current colour
 * and opacity, at a size that grows with the stroke width.
 */
namespace DrabeNex.DccApp.Components.RFAuditer
{
    public class TextTool(Form owner, Color color, float width, float opacity) : IAnnotationTool
    {
        private readonly Form _owner = owner;
        private readonly Color _color = color;
        private readonly float _opacity = opacity;
        private readonly float _fontSize = Math.Max(10f, width * 4f);
        private Point _start;

        public void Start(Point startPoint, Point screenPoint)
        {
            _start = startPoint;
        }

        public void AddPoint(Point currentPoint)
        {
        }

        public void Preview(Graphics g, Point currentPoint)
        {
            using var pen = new Pen(Color.FromArgb((int)(_opacity * 255), _color), 1) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash };
            g.DrawLine(pen, _start.X, _start.Y, _start.X, _start.Y + _fontSize * 1.4f);
        }

        public ICommand Complete(Bitmap targetBitmap, Point endPoint)
        {
            var text = Prompt();
            if (string.IsNullOrWhiteSpace(text)) return null;
            var at = _start;
            return new DrawCommand(targetBitmap, g =>
            {
                using var font = new Font("Microsoft YaHei UI", _fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
                using var brush = new SolidBrush(Color.FromArgb((int)(_opacity * 255), _color));
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.DrawString(text, font, brush, at);
            });
        }

        private string Prompt()
        {
            using var dialog = new Form
            {
                Text = "输入批注文字",
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(360, 110),
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
            };
            var input = new TextBox { Multiline = true, Dock = DockStyle.Top, Height = 66 };
            var ok = new System.Windows.Forms.Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 80 };
            var cancel = new System.Windows.Forms.Button { Text = "取消", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 80 };
            var bar = new System.Windows.Forms.Panel { Dock = DockStyle.Bottom, Height = 32, Padding = new Padding(4) };
            bar.Controls.Add(ok);
            bar.Controls.Add(cancel);
            dialog.Controls.Add(input);
            dialog.Controls.Add(bar);
            dialog.CancelButton = cancel;
            var result = _owner != null && !_owner.IsDisposed ? dialog.ShowDialog(_owner) : dialog.ShowDialog();
            return result == DialogResult.OK ? input.Text : null;
        }
    }
}

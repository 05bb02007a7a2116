/*
 * Screen capture for the annotation window: the whole virtual screen, or a region the user drags
 * out on a frozen full-screen copy of it (Esc or right click cancels).
 */
namespace DrabeNex.DccApp.Components.RFAuditer
{
    public static class ScreenshotHelper
    {
        /// <summary>A copy of every screen (the virtual screen).</summary>
        public static Bitmap CaptureScreen()
        {
            var bounds = SystemInformation.VirtualScreen;
            var bitmap = new Bitmap(Math.Max(1, bounds.Width), Math.Max(1, bounds.Height));
            using (var g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            }
            return bitmap;
        }

        /// <summary>The region the user selects on the screen; null when cancelled or empty.</summary>
        public static Bitmap CaptureRegion()
        {
            using var screen = CaptureScreen();
            using var overlay = new RegionForm(screen);
            if (overlay.ShowDialog() != DialogResult.OK || overlay.Selection.Width < 2 || overlay.Selection.Height < 2) return null;
            return screen.Clone(overlay.Selection, screen.PixelFormat);
        }

        private sealed class RegionForm : Form
        {
            private readonly Bitmap _screen;
            private Point _start;
            private bool _dragging;

            public RegionForm(Bitmap screen)
            {
                _screen = screen;
                FormBorderStyle = FormBorderStyle.None;
                StartPosition = FormStartPosition.Manual;
                Bounds = SystemInformation.VirtualScreen;
                TopMost = true;
                ShowInTaskbar = false;
                DoubleBuffered = true;
                Cursor = Cursors.Cross;
                KeyPreview = true;
            }

            public Rectangle Selection { get; private set; }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                base.OnKeyDown(e);
                if (e.KeyCode == Keys.Escape) DialogResult = DialogResult.Cancel;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                if (e.Button == MouseButtons.Right)
                {
                    DialogResult = DialogResult.Cancel;
                    return;
                }
                _start = e.Location;
                _dragging = true;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (!_dragging) return;
                Selection = Rectangle.FromLTRB(Math.Min(_start.X, e.X), Math.Min(_start.Y, e.Y), Math.Max(_start.X, e.X), Math.Max(_start.Y, e.Y));
                Invalidate();
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (!_dragging) return;
                _dragging = false;
                DialogResult = DialogResult.OK;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.DrawImage(_screen, 0, 0);
                using (var shade = new SolidBrush(Color.FromArgb(90, Color.Black)))
                    e.Graphics.FillRectangle(shade, ClientRectangle);
                if (Selection.Width > 0 && Selection.Height > 0)
                {
                    e.Graphics.DrawImage(_screen, Selection, Selection, GraphicsUnit.Pixel);
                    e.Graphics.DrawRectangle(Pens.DeepSkyBlue, Selection);
                }
            }
        }
    }
}

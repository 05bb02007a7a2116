/*
 * Ellipse tool. Start stores the anchor, and Preview and Complete turn anchor and cursor into a
 * normalized bounding rectangle and draw the ellipse inscribed in it. Complete wraps that drawing
 * in a DrawCommand for the caller to execute. Opacity is not clamped here, so values outside 0 to
 * 1 make Color.FromArgb reject the alpha.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrabeNex.DccApp.Components.RFAuditer
{
    public class EllipseTool(Color color, float width, float opacity) : IAnnotationTool
    {
        private readonly Color _color = color;
        private readonly float _opacity = opacity;
        private readonly float _width = width;
        private Point _start;

        public void AddPoint(Point currentPoint)
        {
            // 只需要起点和终点，不需要中间点
        }

        public ICommand Complete(Bitmap targetBitmap, Point endPoint)
        {
            var rect = GetRect(_start, endPoint);
            // The rectangle is fixed before the delegate is built, so later Start calls don't
            // change it. A flat drag such as 40 by 1 is rejected.
            if (rect.Width < 2 || rect.Height < 2) return null; // 过滤无效绘制

            return new DrawCommand(targetBitmap, g =>
            {
                using var pen = new Pen(Color.FromArgb((int)(_opacity * 255), _color), _width);
                g.DrawEllipse(pen, rect);
            });
        }

        public void Preview(Graphics g, Point currentPoint)
        {
            var rect = GetRect(_start, currentPoint);
            using var pen = new Pen(Color.FromArgb((int)(_opacity * 255), _color), _width);
            g.DrawEllipse(pen, rect);
        }

        public void Start(Point startPoint, Point screenPoint)
        {
            _start = startPoint;
        }

        private static Rectangle GetRect(Point p1, Point p2)
        {
            return new Rectangle(
                Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y),
                Math.Abs(p2.X - p1.X), Math.Abs(p2.Y - p1.Y)
            );
        }
    }
}

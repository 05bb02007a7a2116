/*
 * Straight-line tool. Start stores the anchor, and Preview draws from it to the cursor. Complete
 * returns a DrawCommand that draws the final segment with round caps at both ends, or null when
 * the drag stayed under 2 pixels on both axes. The command's delegate reads _start when it runs
 * rather than copying it. Opacity and width are used unchecked, so opacity must stay within 0 to 1
 * for Color.FromArgb to accept the alpha.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrabeNex.DccApp.Components.RFAuditer
{
    public class LineTool(Color color, float width, float opacity) : IAnnotationTool
    {
        private readonly Color _color = color;
        private readonly float _opacity = opacity;
        private readonly float _width = width;
        private Point _start;

        public void AddPoint(Point currentPoint)
        {
            // LineTool 只需要起点和终点，不需要中间点
        }

        public ICommand Complete(Bitmap targetBitmap, Point endPoint)
        {
            // 防止绘制微小线条
            if (Math.Abs(endPoint.X - _start.X) < 2 && Math.Abs(endPoint.Y - _start.Y) < 2)
                return null;

            return new DrawCommand(targetBitmap, g =>
            {
                using var pen = new Pen(Color.FromArgb((int)(_opacity * 255), _color), _width);
                pen.StartCap = LineCap.Round;
                pen.EndCap = LineCap.Round;
                g.DrawLine(pen, _start, endPoint);
            });
        }

        public void Preview(Graphics g, Point currentPoint)
        {
            using var pen = new Pen(Color.FromArgb((int)(_opacity * 255), _color), _width);
            pen.StartCap = LineCap.Round;
            pen.EndCap = LineCap.Round;
            g.DrawLine(pen, _start, currentPoint);
        }

        public void Start(Point startPoint, Point screenPoint)
        {
            _start = startPoint;
        }
    }
}

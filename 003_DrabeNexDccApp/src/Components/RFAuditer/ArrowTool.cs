/*
 * Arrow annotation tool. Start records the anchor point, and Preview draws a shaft and a filled
 * triangular head from that anchor to the live cursor. Complete wraps the same drawing in a
 * DrawCommand aimed at the target bitmap. The head is sized from the line width and shrinks on
 * short arrows so it takes at most 80% of the shaft's length. AddPoint does nothing because only
 * the two end points matter, and the command's delegate reads _start when it runs rather than
 * copying it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrabeNex.DccApp.Components.RFAuditer
{
    public class ArrowTool : IAnnotationTool
    {
        private readonly Color _color;
        private readonly float _opacity;
        private Point _start;
        private readonly float _width;

        // 箭头参数
        private readonly float _arrowheadLength = 15f; // 箭头长度

        private readonly float _arrowheadWidth = 10f;  // 箭头宽度

        public ArrowTool(Color color, float width, float opacity)
        {
            _color = color;
            _width = Math.Max(1, width); // 确保线宽至少为1

            _opacity = Math.Clamp(opacity, 0f, 1f);
            // Both head dimensions grow with the raw width but have floors: width 2 gives a head
            // 12 long by 10 wide, width 5 gives 20 by 15. These values replace the field
            // initializers.
            _arrowheadLength = Math.Max(12, width * 4); // 根据线宽调整箭头大小
            _arrowheadWidth = Math.Max(10, width * 3);
        }

        public void AddPoint(Point currentPoint)
        {
        }

        /// <summary>
        /// Returns null when the drag moved less than 2 pixels on both axes, e.g. (10,10) to
        /// (11,11), so a plain click leaves no arrow; a long drag that is only 1 pixel high still
        /// counts.
        /// </summary>
        public ICommand Complete(Bitmap targetBitmap, Point endPoint)
        {
            // 防止过小的绘制
            if (Math.Abs(endPoint.X - _start.X) < 2 && Math.Abs(endPoint.Y - _start.Y) < 2)
                return null;

            return new DrawCommand(targetBitmap, g =>
            {
                DrawArrow(g, _start, endPoint);
            });
        }

        public void Preview(Graphics g, Point currentPoint)
        {
            DrawArrow(g, _start, currentPoint);
        }

        public void Start(Point startPoint, Point screenPoint)
        {
            _start = startPoint;
        }

        /// <summary>
        /// 绘制箭头线和箭头头部
        /// </summary>
        private void DrawArrow(Graphics g, Point start, Point end)
        {
            // 1. 绘制主线条
            var opacity = Color.FromArgb((int)(_opacity * 255), _color);
            // Alpha is the clamped opacity scaled to 0–255 and truncated, e.g. 0.5 gives 127.
            using var pen = new Pen(opacity, _width);

            pen.StartCap = LineCap.Round; // 线条起点圆角

            // The head is drawn after the shaft so it paints over it, with end passed as the tip
            // and start as the tail so the head points at the cursor.
            g.DrawLine(pen, start, end);

            // 2. 绘制箭头头部
            DrawArrowhead(g, end, start, opacity);
        }

        /// <summary>
        /// 传入尖端(Tip)和尾部(Tail)，自动绘制指向Tip的箭头
        /// </summary>
        private void DrawArrowhead(Graphics g, Point tip, Point tail, Color color)
        {
            // 计算向量
            float dx = tip.X - tail.X;
            float dy = tip.Y - tail.Y;
            float length = (float)Math.Sqrt(dx * dx + dy * dy);

            // When the points coincide, no head is drawn and only the shaft call above has run.
            if (length == 0) return; // 避免除零

            // 如果箭头很短，调整参数以避免重叠混乱
            float arrowLen = _arrowheadLength;
            float arrowWid = _arrowheadWidth;
            // Example: a 10-pixel arrow with a 12 by 10 head shrinks to 8 long and 10 × 8/12 ≈ 6.7
            // wide, keeping the head's proportions.
            if (arrowLen > length * 0.8f) // 留一点空间给线
            {
                arrowLen = length * 0.8f;
                arrowWid = _arrowheadWidth * (arrowLen / _arrowheadLength);
            }

            // 单位化向量
            float unitX = dx / length;
            float unitY = dy / length;

            // 垂直向量 (用于计算箭头两翼)
            float perpX = -unitY;
            // Rotating the unit vector by 90 degrees gives the direction of the head's base, along
            // which the two wings sit at plus and minus half the width.
            float perpY = unitX;

            // 计算箭头三角形的顶点
            // 箭头中心点（基座中心）
            float baseCenterX = tip.X - unitX * arrowLen;
            float baseCenterY = tip.Y - unitY * arrowLen;

            // 箭头左右翼点
            var p2 = new Point(
                (int)(baseCenterX + perpX * (arrowWid / 2f)),
                (int)(baseCenterY + perpY * (arrowWid / 2f))
            );
            var p3 = new Point(
                (int)(baseCenterX - perpX * (arrowWid / 2f)),
                (int)(baseCenterY - perpY * (arrowWid / 2f))
            );

            // 填充箭头头部
            using var brush = new SolidBrush(color);
            // Wing coordinates are truncated to int, so a very small head can be off by up to a
            // pixel.
            g.FillPolygon(brush, new[] { tip, p2, p3 });

            // 绘制箭头头部轮廓
            using var arrowPen = new Pen(Color.FromArgb(100, 0, 0, 0), 1f);
            // Outlines the filled head with a 1-pixel translucent black line (alpha 100).
            g.DrawPolygon(arrowPen, new[] { tip, p2, p3 });
        }
    }
}

/*
 * Freehand tool. Start resets the stroke to its first point, AddPoint appends cursor positions
 * that have moved far enough, and Preview draws the recorded polyline plus the live cursor.
 * Complete closes the stroke at the end point, simplifies long strokes with Douglas-Peucker and
 * returns a DrawCommand that draws the result. Complete empties the point list on every path, so
 * each stroke must begin with Start.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace DrabeNex.DccApp.Components.RFAuditer
{
    public class PencilTool : IAnnotationTool
    {
        private readonly Color _color;
        private readonly float _opacity;
        private readonly List<Point> _points = [];
        private readonly int _minDistanceSq = 4;

        // 绘图属性
        private readonly float _width;

        // 性能优化参数
        // _simplifyEpsilon: Douglas-Peucker 算法参数。
        // 越大简化越狠（越平滑），越小细节越保留。建议值 0.5 - 1.5。
        private readonly double _simplifyEpsilon = 1.0;

        public PencilTool(Color color, float width, float opacity, int minDistance = 2, double simplifyEpsilon = 1.0)
        {
            _color = color;
            _width = Math.Max(1f, width);
            _opacity = Math.Clamp(opacity, 0.1f, 1f);
            // Squared so AddPoint can compare without a square root; the default minDistance 2
            // gives 4, replacing the field initializer.
            _minDistanceSq = minDistance * minDistance;
            _simplifyEpsilon = simplifyEpsilon;
        }

        public void AddPoint(Point currentPoint)
        {
            if (_points.Count == 0) return;

            // 【核心优化 1】距离过滤器 (Distance Filtering)
            // PictureBox 的事件触发是非常频繁的。
            // 这是类似 Inkscape 的做法：只记录移动超过一定距离的点。
            var lastPoint = _points[^1];
            if (lastPoint == currentPoint) return;

            // 计算欧几里得距离的平方 (避免开根号的 CPU 消耗)
            int dx = currentPoint.X - lastPoint.X;
            int dy = currentPoint.Y - lastPoint.Y;
            // Example with minDistance 2: from (10,10), a move to (11,11) scores 2 and is dropped,
            // while (12,10) scores 4 and is kept.
            if (dx * dx + dy * dy >= _minDistanceSq)
            {
                _points.Add(currentPoint);
            }
        }

        public ICommand Complete(Bitmap targetBitmap, Point endPoint)
        {
            // 确保至少有两个点
            if (_points.Count < 2)
            {
                // The count is checked before the end point is added, so a stroke with no accepted
                // moves is discarded even if the release point differs from the start.
                _points.Clear();
                return null;
            }

            // 补上最后一个点
            if (_points[^1] != endPoint) _points.Add(endPoint);

            // 【核心优化 2】路径简化 (Path Simplification)
            // 鼠标画的线通常包含几百个点，很多点在同一条直线上。
            // 只保留关键转折点，这对后续的重绘性能提升巨大。
            var simplifiedPoints = _points.Count > 10
                ? GeometryUtils.SimplifyDouglasPeucker(_points, _simplifyEpsilon)
                : _points.ToList();

            // Strokes of 10 points or fewer are copied unsimplified. Either way the delegate
            // captures simplifiedPoints, a separate list, so clearing _points here does not affect
            // the command.
            _points.Clear();

            if (simplifiedPoints.Count < 2) return null;

            return new DrawCommand(targetBitmap, g =>
            {
                DrawLines(g, simplifiedPoints);
            });
        }

        public void Preview(Graphics g, Point currentPoint)
        {
            if (_points.Count == 0) return;

            // 预览时，将当前鼠标位置临时加入绘制队列
            // 注意：这里不加入 _points 集合，只在绘制时拼接，保持集合纯净
            List<Point> tempPoints = [.. _points, currentPoint];

            // The cursor is appended to a temporary copy, so preview frames never add to the
            // recorded stroke.
            DrawLines(g, tempPoints);
        }

        public void Start(Point startPoint, Point screenPoint)
        {
            _points.Clear();
            _points.Add(startPoint);
        }

        /// <summary>
        /// 按顺序绘制折线
        /// </summary>
        private void DrawLines(Graphics g, List<Point> pts)
        {
            if (pts.Count < 2) return;

            using var pen = new Pen(Color.FromArgb((int)(_opacity * 255), _color), _width);
            pen.StartCap = LineCap.Round; // 起点圆畅
            pen.EndCap = LineCap.Round;   // 终点圆畅
            pen.LineJoin = LineJoin.Round; // 转折处圆滑

            g.DrawLines(pen, pts.ToArray());
        }
    }
}

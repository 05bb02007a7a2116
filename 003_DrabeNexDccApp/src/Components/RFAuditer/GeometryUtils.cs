/*
 * Simplifies a polyline with Douglas-Peucker. The public entry copies null or short input.
 * Otherwise a recursive pass keeps only a span's two end points when every interior point lies
 * within epsilon of the segment between them, and splits at the farthest point when one does not.
 * Points are appended in path order, and a check against the last appended point stops a shared
 * split point from appearing twice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DrabeNex.DccApp.Components.RFAuditer
{
    public static class GeometryUtils
    {
        /// <summary>
        /// Douglas-Peucker 路径简化，只保留关键转折点
        /// </summary>
        public static List<Point> SimplifyDouglasPeucker(List<Point> points, double epsilon)
        {
            // Null yields an empty list and one or two points yield a copy, so the caller gets a
            // new list in these cases too.
            if (points == null || points.Count < 3)
            {
                return new List<Point>(points ?? new List<Point>());
            }

            var simplified = new List<Point>();
            DouglasPeuckerRecursive(points, 0, points.Count - 1, epsilon, simplified);

            // 递归按原始顺序依次加入，无需再排序
            return simplified;
        }

        private static void DouglasPeuckerRecursive(List<Point> points, int start, int end, double epsilon, List<Point> simplified)
        {
            if (end <= start + 1)
            {
                if (simplified.Count == 0 || simplified[simplified.Count - 1] != points[start]) simplified.Add(points[start]);
                if (simplified.Count == 0 || simplified[simplified.Count - 1] != points[end]) simplified.Add(points[end]);
                return;
            }

            // 找出距离首尾连线最远的点
            int maxIndex = -1;
            double maxDistance = 0;
            Point first = points[start];
            Point last = points[end];
            for (int i = start + 1; i < end; i++)
            {
                double distance = PointToLineDistance(points[i], first, last);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    maxIndex = i;
                }
            }

            // Example with epsilon 1: for (0,0),(5,1),(10,0) the middle point lies exactly 1 away,
            // which is not greater than 1, so only (0,0) and (10,0) survive; with epsilon 0.5 all
            // three stay.
            if (maxDistance > epsilon)
            {
                DouglasPeuckerRecursive(points, start, maxIndex, epsilon, simplified);
                DouglasPeuckerRecursive(points, maxIndex, end, epsilon, simplified);
                return;
            }

            if (simplified.Count == 0 || simplified[simplified.Count - 1] != first) simplified.Add(first);
            if (simplified.Count == 0 || simplified[simplified.Count - 1] != last) simplified.Add(last);
        }

        /// <summary>
        /// 点到线段的距离
        /// </summary>
        private static double PointToLineDistance(Point pt, Point lineStart, Point lineEnd)
        {
            double dx = lineEnd.X - lineStart.X;
            double dy = lineEnd.Y - lineStart.Y;
            double lengthSq = dx * dx + dy * dy;
            if (lengthSq == 0)
            {
                int px = pt.X - lineStart.X;
                int py = pt.Y - lineStart.Y;
                return Math.Sqrt(px * px + py * py);
            }

            double t = ((pt.X - lineStart.X) * dx + (pt.Y - lineStart.Y) * dy) / lengthSq;
            // Clamping t to 0..1 measures to the segment, not the infinite line: for (15,0)
            // against (0,0)–(10,0), t is 1.5, clamped to 1, giving a distance of 5.
            t = Math.Max(0, Math.Min(1, t));
            double projX = lineStart.X + t * dx;
            double projY = lineStart.Y + t * dy;
            double offsetX = pt.X - projX;
            double offsetY = pt.Y - projY;
            return Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
        }
    }
}

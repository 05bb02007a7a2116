/*
 * Abstract base for annotations that draw themselves onto a Graphics surface; each subclass
 * supplies Draw, and the stroke defaults to red, two pixels wide.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DrabeNex.DccApp.Components.RFAuditer
{
    /// <summary>
    /// 标注项基类，包含所有通用属性
    /// </summary>
    public abstract class AnnotationItem
    {
        public Color StrokeColor { get; set; } = Color.Red;
        public int StrokeWidth { get; set; } = 2;

        /// <summary>
        /// 绘制标注
        /// </summary>
        public abstract void Draw(Graphics g);
    }
}

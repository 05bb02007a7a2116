/*
 * Draws a fixed set of marks straight onto the passed bitmap and returns that same instance. The
 * marks are a red 5-pixel rectangle at (100,100) sized 300 by 200, a half-transparent blue fill
 * inside it, a line of white bold 20-point Arial text at (120,50) and a green line from (400,400)
 * to (500,500). Nothing depends on the image's size, so marks beyond its bounds are clipped.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DrabeNex.DccApp.Components.RFAuditer
{
    public class RFAuditerEditor
    {
        public Bitmap EditImage(Bitmap originalImage)
        {
            // 创建图形绘图对象
            using (Graphics graphics = Graphics.FromImage(originalImage))
            {
                // 设置高质量绘图
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                // 绘制一个红色矩形
                Pen redPen = new Pen(Color.Red, 5);
                graphics.DrawRectangle(redPen, 100, 100, 300, 200);

                // 在图像上添加半透明的蒙层
                Brush overlayBrush = new SolidBrush(Color.FromArgb(128, 0, 0, 255)); // 半透明蓝色蒙层
                // Alpha 128 blends the blue over the image. The fill spans 150–350 by 150–250,
                // which lies inside the rectangle's border.
                graphics.FillRectangle(overlayBrush, 150, 150, 200, 100);

                // 添加文字标注
                Font font = new Font("Arial", 20, FontStyle.Bold);
                Brush textBrush = new SolidBrush(Color.White);
                graphics.DrawString("这是编辑后的截图！", font, textBrush, new PointF(120, 50));

                // 绘制一条绿色的对角线
                Pen greenPen = new Pen(Color.Green, 3);
                graphics.DrawLine(greenPen, 400, 400, 500, 500);

                // 释放资源
                redPen.Dispose();
                overlayBrush.Dispose();
                font.Dispose();
                textBrush.Dispose();
                greenPen.Dispose();
            }

            // 返回修改后的 Bitmap 对象
            return originalImage;
        }
    }
}

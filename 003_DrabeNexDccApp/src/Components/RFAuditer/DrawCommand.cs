/*
 * Undoable bitmap edit. The constructor snapshots the bitmap before anything is drawn, Execute
 * runs the supplied drawing delegate on an anti-aliased Graphics over the live bitmap, and Undo
 * paints the snapshot back at the origin. With a null bitmap every field stays null and both
 * operations do nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DrabeNex.DccApp.Components.RFAuditer
{
    /// <summary>
    /// 通用绘图指令：存储之前的图像快照
    /// </summary>
    public class DrawCommand : ICommand
    {
        // 这种方式内存稍大，但逻辑最简单且不容易出错
        private readonly Bitmap _backup;

        private readonly Bitmap _bitmap;
        private readonly Action<Graphics> _drawAction;

        public DrawCommand(Bitmap bitmap, Action<Graphics> drawAction)
        {
            if (bitmap is null)
                return;

            _bitmap = bitmap;
            // The copy is taken now, so Undo restores the state at construction time, not the
            // state at the moment Execute ran.
            _backup = new Bitmap(bitmap);
            _drawAction = drawAction;
        }

        public void Execute()
        {
            DrawOnBitmap(_drawAction);
        }

        public void Undo()
        {
            DrawOnBitmap(g => g.DrawImage(_backup, 0, 0));
        }

        private void DrawOnBitmap(Action<Graphics> action)
        {
            if (_bitmap is null)
                return;

            using var g = Graphics.FromImage(_bitmap);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            action(g);
        }
    }
}

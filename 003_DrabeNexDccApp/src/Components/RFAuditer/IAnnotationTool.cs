using System.Drawing;

namespace DrabeNex.DccApp.Components.RFAuditer
{
    /// <summary>
    /// 批注工具接口
    /// </summary>
    public interface IAnnotationTool
    {
        /// <summary>
        /// 开始绘制
        /// </summary>
        void Start(Point startPoint, Point screenPoint);

        /// <summary>
        /// 完成绘制
        /// </summary>
        ICommand Complete(Bitmap targetBitmap, Point endPoint);

        /// <summary>
        /// 添加点
        /// </summary>
        void AddPoint(Point currentPoint);

        /// <summary>
        /// 预览效果
        /// </summary>
        void Preview(Graphics g, Point currentPoint);

    }

    /// <summary>
    /// 命令模式接口
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// 执行操作
        /// </summary>
        void Execute();

        /// <summary>
        /// 撤销操作
        /// </summary>
        void Undo();
    }

}

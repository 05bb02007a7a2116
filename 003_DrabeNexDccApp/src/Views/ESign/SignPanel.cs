/*
 * A Windows Forms panel that paints itself with double buffering, redraws on resize and accepts a
 * transparent background. InitializeComponent only names and sizes it, and components stays null,
 * so Dispose only releases the base control.
 */
using System.ComponentModel;

namespace DrabeNex.DccApp.Views.ESign
{
    public class SignPanel : Panel
    {
        public SignPanel()
        {
            InitializeComponent();
            // 启用双缓冲并支持透明背景
            this.SetStyle(
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.UserPaint |
                ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.ResizeRedraw,
                true);
            // Applies the style bits set after InitializeComponent to the control right away.
            this.UpdateStyles();
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SignPanel
            // 
            Name = "SignPanel";
            Size = new Size(366, 358);
            ResumeLayout(false);
        }

        #endregion
    }
}

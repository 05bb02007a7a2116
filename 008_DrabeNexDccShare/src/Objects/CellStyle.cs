namespace DrabeNex.DccShare.Objects
{
    /// <summary>
    /// 单元格样式
    /// </summary>
    public class CellStyle
    {
        /// <summary>
        /// 字体
        /// </summary>
        public string FontName { get; set; } = string.Empty;
        /// <summary>
        /// 字体大小
        /// </summary>
        public float FontSize { get; set; }
        /// <summary>
        /// 粗体
        /// </summary>
        public bool IsBold { get; set; }
        /// <summary>
        /// 是否合并单元格
        /// </summary>
        public bool IsMerged { get; set; }

        /// <summary>
        /// 对齐方式
        /// </summary>
        public Enums.HAlign HAlignment { get; set; }
        /// <summary>
        /// Vertical alignment of the cell text.
        /// </summary>
        public Enums.VAlign VAlignment { get; set; }
    }
}

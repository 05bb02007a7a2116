using System.ComponentModel;

namespace DrabeNex.DccShare.Enums;

/// <summary>
/// Description attributes hold the display text shown for each value.
/// </summary>
[Description("水平对齐")]
public enum HAlign
{
    /// <summary>
    /// 左对齐
    /// </summary>
    [Description("左对齐")]
    Left,

    /// <summary>
    /// 中间对齐
    /// </summary>
    [Description("中间对齐")]
    Center,

    /// <summary>
    /// 右对齐
    /// </summary>
    [Description("右对齐")]
    Right,

    /// <summary>
    /// 全部对齐
    /// </summary>
    [Description("全部对齐")]
    Full
}

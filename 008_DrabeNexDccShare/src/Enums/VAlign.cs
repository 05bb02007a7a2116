using System.ComponentModel;

namespace DrabeNex.DccShare.Enums;

/// <summary>
/// Explicit values keep the numbering fixed if members are reordered.
/// </summary>
[Description("垂直对齐")]
public enum VAlign
{
    /// <summary>
    /// 顶端对齐
    /// </summary>
    [Description("顶端对齐")]
    Top = 0,

    /// <summary>
    /// 中间对齐
    /// </summary>
    [Description("中间对齐")]
    Center = 1,

    /// <summary>
    /// 基线对齐
    /// </summary>
    [Description("基线对齐")]
    Baseline = 2, 
    
    /// <summary>
    /// 底端对齐
    /// </summary>
    [Description("底端对齐")]
    Bottom = 3,
}

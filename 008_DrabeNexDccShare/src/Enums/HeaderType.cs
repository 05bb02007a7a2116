using System.ComponentModel;

namespace DrabeNex.DccCore.Enums;

/// <summary>
/// Last is described as row-first; Full uses the whole header block.
/// </summary>
[Description("表头类型")]
public enum HeaderType
{
    /// <summary>
    /// 行优先
    /// </summary>
    [Description("行优先")]
    Last,

    /// <summary>
    /// 全表头
    /// </summary>
    [Description("全表头")]
    Full,
}

/*
 * Names an application group with a status, a description and a sort position. Sort defaults to 99
 * through its initializer, while Status starts at 0, which is neither of the two documented
 * values.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

public class AppGroup : EntityBase
{
    /// <summary>
    /// 组名
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 状态
    /// 1 启用
    /// 2 停用
    /// </summary>
    public int Status { set; get; }
    /// <summary>
    /// 描述
    /// </summary>
    public string Description { get; set; }
    /// <summary>
    /// 序号
    /// </summary>
    public int Sort { get; set; } = 99;
}

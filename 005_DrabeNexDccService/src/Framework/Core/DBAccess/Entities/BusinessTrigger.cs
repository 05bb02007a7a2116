using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 业务触发器
/// </summary>
public class BusinessTrigger : EntityBase
{
    /// <summary>
    /// 状态，1启用，2禁用
    /// </summary>
    public int Status { get; set; }
    /// <summary>
    /// 唯一代码
    /// </summary>
    public string Code { get; set; } = string.Empty;
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// 备注
    /// </summary>
    public string Remark { get; set; } = string.Empty;
    /// <summary>
    /// 触发器执行时间，单位：ms,设置为0关闭属于自己的触发器设置
    /// </summary>
    public int Interval { get; set; } = 5000;
}

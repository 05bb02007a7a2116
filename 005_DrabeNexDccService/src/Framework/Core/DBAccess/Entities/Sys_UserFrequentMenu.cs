using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 用户常用菜单
/// </summary>
public class Sys_UserFrequentMenu:EntityBase
{
    /// <summary>
    /// 类型
    /// 1-菜单
    /// 2-应用
    /// </summary>
    public int FMType { get; set; }
    /// <summary>
    /// 菜单Id或应用Id
    /// </summary>
    public string FMId { get; set; }
    /// <summary>
    /// 操作员Id
    /// </summary>
    public string UserId { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 菜单Icon或应用Icon
    /// </summary>
    public string Icon { get; set; }
    /// <summary>
    /// 打开的网址
    /// </summary>
    public string Url { get; set; }
    /// <summary>
    /// 常用度
    /// </summary>
    public int Frequent { get; set; }
}

/*
 * Records one user action: who acted, in which module and table, what kind of action, on which
 * key, with the affected data and a message. Every string starts empty, never null.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 用户操作日志
/// </summary>
public class Sys_UserActLog:EntityBase
{
    /// <summary>
    /// 操作员Id
    /// </summary>
    public string UserId { get; set; } = "";
    /// <summary>
    /// 操作模块
    /// </summary>
    public string Module { get; set; } = "";
    public string Table { get; set; } = "";
    /// <summary>
    /// 操作类型
    /// </summary>
    public string ActType { get; set; } = "";
    /// <summary>
    /// 操作的主键Id
    /// </summary>
    public string ActId { get; set; } = "";
    /// <summary>
    /// 操作的数据
    /// </summary>
    public string Data { get; set; } = "";
    /// <summary>
    /// 一般是描述
    /// </summary>
    public string Message { get; set; } = "";
}
/// <summary>
/// 操作类型
/// </summary>
public class LogActType { 
    public const string Add = "add";
    public const string Edit = "edit";
    /// <summary>
    /// Remove and Del are distinct stored strings, so a query matching one will not return the
    /// other.
    /// </summary>
    public const string Remove = "remove";
    public const string Del = "del";
}

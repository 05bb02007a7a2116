/*
 * Defines a role scoped to one application by AppID. Status starts at 1 and PermissionSources
 * starts as an empty list through initializers, so a new role never carries a null permission
 * list.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

public class App_Role : EntityBase
{
    #region Model
    /// <summary>
    /// 应用Id
    /// </summary>
    public string AppID { get; set; }
    /// <summary>
    /// 角色名称
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 角色编码
    /// </summary>
    public string Code { get; set; }
    /// <summary>
    /// 状态
    /// </summary>
    public int Status { get; set; } = 1;
    /// <summary>
    /// 权限来源
    /// </summary>
    public List<string> PermissionSources { get; set; } = new List<string>();
    #endregion Model

}

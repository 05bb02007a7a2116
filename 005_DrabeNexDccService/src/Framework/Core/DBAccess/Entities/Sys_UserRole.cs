/*
 * Pairs a user id with a role id. The empty constructor sets nothing, so both start null.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 用户角色
/// </summary>
public class Sys_UserRole : EntityBase
{
    public Sys_UserRole()
    {
    }

    /// <summary>
    /// 用户ID
    /// </summary>
    public string UserId { get; set; }
    /// <summary>
    /// 角色ID
    /// </summary>
    public string RoleId { get; set; }
}

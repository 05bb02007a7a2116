/*
 * Links a user to a role within one application through three id strings. No constructor sets
 * them, so all three start null.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

public class App_Role_User : EntityBase
{
    #region 模型
    /// <summary>
    /// 应用Id
    /// </summary>
    public string AppID { get; set; }
    /// <summary>
    /// 用户编号
    /// </summary>
    public string UserID { get; set; }
    /// <summary>
    /// 角色编号
    /// </summary>
    public string RoleID { get; set; }

    #endregion
}

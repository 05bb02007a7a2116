/*
 * Pairs a user id with an application id. Both strings start null, and nothing here checks either
 * one.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

public class App_User : EntityBase
{
    #region Model
    /// <summary>
    /// 用户编号
    /// </summary>
    public string UserID { set; get; }
    /// <summary>
    /// 应用编码
    /// </summary>
    public string AppID { set; get; }
    #endregion Model
}

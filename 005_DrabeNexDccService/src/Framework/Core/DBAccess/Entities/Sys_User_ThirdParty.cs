/*
 * Links a platform user to an account on an external application, keyed by app id and type. It
 * also holds the external identifiers, a nickname, and a Status that starts at 0.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

public class Sys_User_ThirdParty : EntityBase
{
    /// <summary>
    /// 对应Sys_User表的Id
    /// </summary>
    public string UserId { get; set; }
    /// <summary>
    /// 第三方平台所创建应用的App Id
    /// </summary>
    public string ThirdPartyAppId { get; set; }
    /// <summary>
    /// 第三方应用的类型：WX-公众平台 Mini-小程序 QQ-QQ等
    /// </summary>
    public string ThirdpartyType { get; set; }
    public virtual string UnionId { get; set; }
    public virtual string OpenID { get; set; }
    public int Status { get; set; }
    /// <summary>
    /// 昵称
    /// </summary>
    public string NickName { get; set; }
}

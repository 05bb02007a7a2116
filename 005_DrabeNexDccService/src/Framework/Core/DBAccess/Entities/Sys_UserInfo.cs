/*
 * Holds extra profile details for a user, joined by UserId. Every field is a free-text string with
 * no format check, and there is no constructor, so all start null.
 */
using System;

using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 系统用户
/// </summary>
[Serializable]
public class Sys_UserInfo : EntityBase
{

    /// <summary>
    /// 用户编号
    /// </summary>
    public string UserId
    {
        get;
        set;
    }


    /// <summary>
    /// 用户职位
    /// </summary>
    public string Duty
    {
        get;
        set;
    }


    /// <summary>
    /// 手机号
    /// </summary>
    public string Phone
    {
        // Kept separately from Sys_User.HandleTel, and nothing here keeps the two in step.
        get;
        set;
    }

    /// <summary>
    /// 手机号(小号)
    /// </summary>
    public string PhoneShortNum
    {
        get;
        set;
    }


    /// <summary>
    /// 传真
    /// </summary>
    public string Fax
    {
        get;
        set;
    }


    /// <summary>
    /// QQ
    /// </summary>
    public string QQ
    {
        get;
        set;
    }


    /// <summary>
    /// 工作门牌号
    /// </summary>
    public string DoorNumber
    {
        get;
        set;
    }


    /// <summary>
    /// 地址
    /// </summary>
    public string Address
    {
        get;
        set;
    }


    /// <summary>
    /// 学历
    /// </summary>
    public string Degree
    {
        get;
        set;
    }


    /// <summary>
    /// 毕业院校
    /// </summary>
    public string School
    {
        get;
        set;
    }


    /// <summary>
    /// 身份证
    /// </summary>
    public string IdCard
    {
        get;
        set;
    }


    /// <summary>
    /// 生日
    /// </summary>
    public string Birthday
    {
        // Stored as text, so sorting or comparing it follows string order, not calendar order.
        get;
        set;
    }

}

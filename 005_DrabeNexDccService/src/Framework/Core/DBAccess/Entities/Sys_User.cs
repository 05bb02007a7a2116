/*
 * Stores an administrative user account: login name and password, contact details, ordering,
 * key-based login data, and the logical and actual area scopes. Both date fields carry MongoDB
 * options, so the driver returns them as local time, since BSON stores dates as UTC.
 */
using MongoDB.Bson.Serialization.Attributes;
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 用户信息设置
/// </summary>
[Serializable]
public class Sys_User : EntityBase
{
    /// <summary>
    /// LoginType starts at 0 and Status at 0. Every string, Password included, starts null, and
    /// UserOrder is nullable.
    /// </summary>
    public Sys_User()
    {
        this.LoginType = 0;
        // Holds ids rather than objects, so the referenced data areas must be loaded separately.
        this.LogicalDataAreaIds = new List<string>();
        // Area paths are plain strings, and no path format is checked here.
        this.ActualAreaPaths = new List<string>();
    }
    /// <summary>
    /// 用户名
    /// </summary>
    public string LoginName { get; set; }

    /// <summary>
    /// 密码
    /// </summary>
    public string Password { get; set; }

    /// <summary>
    /// 显示名称
    /// </summary>
    public string DisplayName { get; set; }

    /// <summary>
    /// 手机号
    /// </summary>
    public string HandleTel { get; set; }

    /// <summary>
    /// 工号
    /// </summary>
    public string JobNumber { get; set; }

    /// <summary>
    /// 头像
    /// </summary>
    public string Avatar { get; set; }

    /// <summary>
    /// 性别
    /// </summary>
    public string Sex { get; set; }

    /// <summary>
    /// 邮件地址
    /// </summary>
    public string Email { get; set; }

    /// <summary>
    /// 排序号
    /// </summary>
    public int? UserOrder { get; set; }

    /// <summary>
    /// 最后登录时间
    /// </summary>
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? LastLoginTime { get; set; }

    /// <summary>
    /// 状态
    /// </summary>
    public int Status { get; set; }

    /// <summary>
    /// 登录类型
    /// 0：用户名+密码
    /// 1：usbkey
    /// </summary>
    public int LoginType { get; set; }

    /// <summary>
    /// Usb Key ID号
    /// </summary>
    public string UsbKeyId { get; set; }

    /// <summary>
    /// Usb Key加密算法
    /// </summary>
    public string UsbKeyAlgorithm { get; set; }

    /// <summary>
    /// 数据区域编号
    /// </summary>
    public List<string> LogicalDataAreaIds { get; set; }

    /// <summary>
    /// 行政区划路径，用于区分系统的管理范围
    /// </summary>
    public List<string> ActualAreaPaths { get; set; }

    /// <summary>
    /// 后台登录口令更新时间
    /// </summary>
    [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
    public DateTime? LastUpdatePWDTime { get; set; }
}

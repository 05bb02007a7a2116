/*
 * Describes a registered application and the defaults a newly built one receives. The
 * parameterless constructor fills the inherited AddId and AddName with "sysinit" and AddTime with
 * the current time, so records created through it look system-seeded unless callers overwrite
 * those fields.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

public class App : EntityBase
{

    public virtual string AppID { get; set; }
    public virtual string AppHostType { get; set; }
    /// <summary>
    /// 分组图标
    /// </summary>
    public virtual string Icon { get; set; }
    public virtual string Cover { get; set; }
    public virtual string AppName { get; set; }
    /// <summary>
    /// 应用分组:
    ///     business:业务系统
    ///     management:综合管理
    ///     stat:统计分析
    /// </summary>
    public virtual string Group { get; set; }
    public virtual string AppSecurityKey { get; set; }
    /// <summary>
    /// 核心应用 1-是 2-否
    /// </summary>
    public virtual int IsCore { get; set; }
    public virtual Dictionary<string, string> ConfigInfo { get; set; }
    ///<summary>
    ///应用状态
    /// null:所有人员应用未启用时可见
    /// 1:普通应用
    /// 其他:应用的各种弹窗状态
    /// </summary>
    public virtual short? Status { get; set; }
    /// <summary>
    /// 是否显示平台管理按钮
    /// </summary>
    public virtual int ShowMgrSystem { get; set; }
    public virtual string AppDesc { get; set; }
    /// <summary>
    /// 仅为独立域名应用设置
    /// </summary>
    public virtual string Domain { get; set; }
    public virtual string HomePage { get; set; }
    public virtual string BaseUrl { get;set; }
    public virtual int IsVote { get;set; }
    public virtual string MasterUserId { get;set; }

    /// <summary>
    /// IsCore and IsVote both start at 2, and Status stays null. ConfigInfo starts as an empty
    /// dictionary rather than null, so lookups on a new instance need no null check.
    /// </summary>
    public App() {
        AddId = "sysinit";
        AddName = "sysinit";
        // DateTime.Now gives local time, not UTC.
        AddTime = DateTime.Now;
        ConfigInfo = new Dictionary<string, string>();
        IsCore = 2;
        IsVote = 2;
    }
}

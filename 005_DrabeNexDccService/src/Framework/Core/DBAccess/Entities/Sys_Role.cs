/*
 * Defines a platform role with the resource ids, permission sources and data-area codes it
 * carries.
 */
using System;
using System.Collections.Generic;

using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 角色对象
/// </summary>
[Serializable]
public class Sys_Role : EntityBase
{
    /// <summary>
    /// All three lists start empty rather than null, Status starts at 1, ProvidingWindowService
    /// starts at 2, and Name and Desc stay null. The lists allow duplicates, so nothing here stops
    /// the same code appearing twice.
    /// </summary>
    public Sys_Role()
    {
        Status = 1;
        ResourceIdList = new List<string>();
        ProvidingWindowService = 2;
        PermissionSources = new List<string>();
        DataAreaCodes = new List<string>();
    }
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// 描素
    /// </summary>
    public string Desc { get; set; }
    /// <summary>
    /// 角色状态
    /// </summary>
    public int Status { get; set; }

    /// <summary>
    /// 资源编号列表
    /// </summary>
    public List<string> ResourceIdList { get; set; }
    /// <summary>
    /// 权限项来源：如Module.Action
    /// </summary>
    public List<string> PermissionSources { get; set; }
    /// <summary>
    /// 对外提供窗体数据的业务处理窗口 1-是 2-否
    /// </summary>
    public int ProvidingWindowService { get; set; }
    /// <summary>
    /// 数据区域编码
    /// </summary>
    public List<string> DataAreaCodes { get; set; }
}

/*
 * Describes an organisation with a ParentId reference, a number, an order, a status and an
 * optional data-area scope, all as virtual properties.
 */
using System;
using System.Collections.Generic;

using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// SSO_Organization:单表实体类
/// </summary>
[Serializable]
public class SSO_Organization : EntityBase
{
    /// <summary>
    /// Only DataAreaCodeList is created, as an empty list. DataAreaEnable and IsLeaf are nullable
    /// and start null, so code must handle null separately from any stored flag value.
    /// </summary>
    public SSO_Organization()
    {
        DataAreaCodeList = new List<string>();
    }
    public virtual string Name { get; set; }

    public virtual string Desc { get; set; }


    public virtual string ParentId { get; set; }


    public virtual int Status { get; set; }


    public virtual string OrganNO { get; set; }


    public virtual int? IsLeaf { get; set; }


    public virtual int OrganOrder { get; set; }

    /// <summary>
    /// 是否有业务范围
    /// </summary>
    public virtual int? DataAreaEnable { get; set; }


    /// <summary>
    /// 业务范围编码列表
    /// </summary>
    public virtual List<string> DataAreaCodeList { get; set; }
}

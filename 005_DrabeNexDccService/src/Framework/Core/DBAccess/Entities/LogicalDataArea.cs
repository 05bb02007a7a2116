/*
 * Defines LogicalDataArea, a named and coded group of area codes. The constructor creates
 * AreaCodes as an empty list but leaves Goods null, so readers of Goods must check for null.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 数据区域
/// </summary>
[Serializable]
public class LogicalDataArea : EntityBase
{
    public LogicalDataArea()
    {
        AreaCodes = new List<string>();
    }
    public virtual string Name { get; set; }

    public string Code { get; set; }

    public virtual List<string> AreaCodes { get; set; }

    public int IsInherited { get; set; }

    public List<string> Goods { get; set; }
}

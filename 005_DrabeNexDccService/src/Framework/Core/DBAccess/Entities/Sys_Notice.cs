/*
 * Holds a notice document with its classification flags and the ids of users who have read it.
 */
using System;
using System.Collections.Generic;

using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// Sys_Notice:单表实体类
/// </summary>
[Serializable]
public class Sys_Notice : EntityBase
{
    /// <summary>
    /// A new notice starts with Urgent, SecurityLevel and IsPublished at 1, IsArchive and DocType
    /// at 0, and an empty ReadedUserIds. A List allows the same user id twice, so callers should
    /// check before adding a read.
    /// </summary>
    public Sys_Notice()
    {
        Urgent = 1;
        SecurityLevel = 1;
        IsPublished = 1;
        ReadedUserIds = new List<string>();
    }
    public virtual string Title
    {
        get;
        set;
    }

    public virtual string Cover
    {
        get;
        set;
    }

    public virtual string DocNumber
    {
        get;
        set;
    }

    public virtual int DocType
    {
        get;
        set;
    }

    public virtual int Urgent
    {
        get;
        set;
    }

    public virtual int SecurityLevel
    {
        get;
        set;
    }

    public virtual int IsPublished
    {
        get;
        set;
    }

    public virtual int IsArchive
    {
        get;
        set;
    }

    public virtual string Description
    {
        get;
        set;
    }

    /// <summary>
    /// Tags is a single string, and no separator is defined here.
    /// </summary>
    public virtual string Tags
    {
        get;
        set;
    }


    /// <summary>
    /// 已经读取过的用户列表
    /// </summary>
    public List<string> ReadedUserIds { get; set; }
}

/*
 * Links a user to an organisation with a job title and leader and primary flags. Every property is
 * a hand-written wrapper over a private field with no checks, so each assignment is stored exactly
 * as given, null included.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// SSO_OrganizationUser:单表实体类
/// </summary>
[Serializable]
public class SSO_OrganizationUser : EntityBase
{
    public SSO_OrganizationUser()
    {
    }
    #region  属性定义


    /// <summary>
    /// 组织ID
    /// </summary>
    private string m_organid;
    public virtual string OrganId
    {
        get { return m_organid; }
        set { m_organid = value; }
    }


    /// <summary>
    /// 用户ID
    /// </summary>
    private string m_userid;
    public virtual string UserId
    {
        get { return m_userid; }
        set { m_userid = value; }
    }


    /// <summary>
    /// 默认组织机构
    /// </summary>
    private int? m_defaultorganization;
    /// <summary>
    /// Reads and writes m_Primary, which is declared at the end of the class.
    /// </summary>
    public virtual int? IsPrimary
    {
        get { return m_Primary; }
        set { m_Primary = value; }
    }


    /// <summary>
    /// 人员职位
    /// </summary>
    private string m_jobtitle;
    /// <summary>
    /// The title sits on the link record, so one user can hold a different title in each
    /// organisation.
    /// </summary>
    public virtual string JobTitle
    {
        get { return m_jobtitle; }
        set { m_jobtitle = value; }
    }


    /// <summary>
    /// 1表是组织领导，0表示不是组织领导
    /// </summary>
    private int? m_isleader;
    /// <summary>
    /// 是否组织主管
    /// </summary>
    public virtual int? IsLeader
    {
        // The type is nullable, so null is a third state alongside the 0 and 1 described on the
        // field.
        get { return m_isleader; }
        set { m_isleader = value; }
    }

    /// <summary>
    /// 是否主组织
    /// </summary>
    private int? m_Primary;

    #endregion
}

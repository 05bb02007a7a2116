/*
 * Records one login attempt with the submitted username and password, the user id, the client IP,
 * location fields, the outcome and a message.
 */
using System;

using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// Sys_UserLoginLog:单表实体类
/// </summary>
[Serializable]
public class Sys_UserLoginLog : EntityBase
{
    /// <summary>
    /// IsSuccess defaults to 1, so a log written without setting it reads as that value. Every
    /// string starts null.
    /// </summary>
    public Sys_UserLoginLog()
    {
        IsSuccess = 1;
    }
    public string Username
    {
        get;
        set;
    }

    public string Password
    {
        get;
        set;
    }


    public string UserId
    {
        get;
        set;
    }

    public string LoginIp
    {
        get;
        set;
    }

    public string Nation
    {
        get;
        set;
    }

    public string Prov
    {
        get;
        set;
    }

    public string City
    {
        get;
        set;
    }

    public string Address
    {
        get;
        set;
    }

    public int IsSuccess
    {
        get;
        set;
    }

    public string Message
    {
        get;
        set;
    }


}

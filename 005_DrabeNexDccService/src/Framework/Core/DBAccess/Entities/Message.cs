/*
 * Holds a message and, through GetTopicMessageUsers, turns its visibility settings into the list
 * of recipients.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;
using System.Linq;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 消息
/// </summary>
public class Message : EntityBase
{
    public int SourceKernel { get; set; }
    public int Type { get; set; }
    public int Level { get; set; }
    /// <summary>
    /// 查看类型
    /// 0-公开
    /// 1-指定人员
    /// </summary>
    public int ViewType { get; set; }
    /// <summary>
    /// 接收消息的人员
    /// </summary>
    public string ViewUsers { get; set; }
    public string RelationID { get; set; }
    public string TemplateID { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Content { get; set; } = string.Empty;
    /// <summary>
    /// 获取消息的用户列表
    /// </summary>
    /// <returns></returns>
    public string[] GetTopicMessageUsers()
    {
        // A public message yields the single wildcard "*", and ViewUsers is ignored.
        if (ViewType == 0)
        {
            return new string[] { "*" };
        }
        else if (ViewType == 1 && !string.IsNullOrWhiteSpace(ViewUsers))
        {
            // Splits on commas without trimming or dropping blanks, so "u1, u2,,u3" gives "u1", "
            // u2", "" and "u3".
            return ViewUsers.Split(',').ToArray();
        }
        else
        {
            // Any other ViewType, or type 1 with a blank ViewUsers, yields an empty array rather
            // than null.
            return Array.Empty<string>();
        }
    }
}

using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 消息日志
/// </summary>
public class Message_Log : EntityBase
{
    /// <summary>
    /// 发送的消息Id
    /// </summary>
    public string MessageId { get; set; } = string.Empty;
    /// <summary>
    /// 接收消息的人员
    /// </summary>
    public string UserId { get; set; } = string.Empty;
}

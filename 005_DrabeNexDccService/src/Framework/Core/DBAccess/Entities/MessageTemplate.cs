/*
 * Describes a message template and the triggers attached to it. A template responds to a trigger
 * code when CheckTrigger finds a TriggerSetting with that code in Triggers.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 消息模板
/// </summary>
public class MessageTemplate : EntityBase
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// 渠道类型，默认1-平台消息，2-短信，3-邮件
    /// </summary>
    public int ChannelType { get; set; }
    /// <summary>
    /// 短信类型，0验证码，1通知
    /// </summary>
    public int SMSType { get; set; }
    public System.Collections.Generic.List<TriggerSetting> Triggers { get; set; }
    public string SMSTemplateCode { get; set; } = string.Empty;
    /// <summary>
    /// 短信签名
    /// </summary>
    public string Signature { get; set; } = string.Empty;
    /// <summary>
    /// 模板内容
    /// </summary>
    public string Content { get; set; } = string.Empty;

    /// <summary>
    /// ChannelType starts at 1 and Triggers starts as an empty list. CheckTrigger relies on this,
    /// because FirstOrDefault throws on a null list.
    /// </summary>
    public MessageTemplate() {
        ChannelType = 1;
        Triggers = new List<TriggerSetting>();
    }

    public bool CheckTrigger(string code) {
        // Uses exact, case-sensitive string equality, and duplicate codes in the list still give
        // true.
        return Triggers.FirstOrDefault(w => w.TriggerCode == code) != null;

    }
}
public class TriggerSetting {
    public string TriggerCode { get; set; }
    public int ActivateType { get; set; }
    public string Parameters { get; set; }
}

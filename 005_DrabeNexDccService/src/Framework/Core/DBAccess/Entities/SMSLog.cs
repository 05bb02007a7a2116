/*
 * Logs one text-message send with the number, content, template parameters, member, retry count
 * and send state.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

/// <summary>
/// 短信日志
/// </summary>
public class SMSLog : EntityBase
{
    /// <summary>
    /// 手机号
    /// </summary>
    public string Mobile { get; set; }
    /// <summary>
    /// 短信类型，0验证码，1通知
    /// </summary>
    public int SMSType { get; set; }
    /// <summary>
    /// 短信发送的内容
    /// </summary>
    public string Content { get; set; }
    /// <summary>
    /// 模板参数
    /// </summary>
    public List<string> Parameters { get; set; }
    /// <summary>
    /// 会员Id
    /// </summary>
    public string MemberId { get; set; }
    /// <summary>
    /// 错误次数
    /// </summary>
    public int ErrorTimes { get; set; }
    /// <summary>
    /// 发送状态
    /// 1：待发送
    /// 2：发送中
    /// 3：发送失败
    /// 4：发送成功
    /// </summary>
    public int Status { get; set; }
    /// <summary>
    /// Only Parameters is created, as an empty list. Status and ErrorTimes start at 0, which is
    /// outside the documented states, so senders must assign Status explicitly.
    /// </summary>
    public SMSLog() {
        Parameters = new List<string>();
    }
}

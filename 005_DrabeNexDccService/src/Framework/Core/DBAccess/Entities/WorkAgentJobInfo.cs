/*
 * Describes an agent job to run on a schedule: its name, group, action type, target URL, call
 * parameters, authorization token, cron rule and status.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities
{
    /// <summary>
    /// 代理任务
    /// </summary>
    public class WorkAgentJobInfo : EntityBase
    {
        /// <summary>
        /// 代理任务名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 代理请求方式
        /// </summary>
        public JobActionType JobActionType { get; set; }
        /// <summary>
        /// 任务组
        /// </summary>
        public string Group { get; set; }
        /// <summary>
        /// 任务动作Url
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 调用任务 携带的参数
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; }
        /// <summary>
        /// 授权令牌
        /// </summary>
        public string Token { get; set; }
        /// <summary>
        /// CORN 执行规则
        /// </summary>
        public string Cron { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }

        public WorkAgentJobInfo()
        {
            // Parameter keys are compared by ordinal comparison ignoring case, so "Id" and "id"
            // are the same key, and adding both with Add throws ArgumentException.
            Parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Each new job gets a fresh GUID token in "N" format, which is 32 hex digits with no
            // hyphens.
            Token = Guid.NewGuid().ToString("N");
        }
    }

}

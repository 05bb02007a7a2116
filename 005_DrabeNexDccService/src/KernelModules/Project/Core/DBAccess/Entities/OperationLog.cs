using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public class OperationLog : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 项目标识
        /// </summary>
        public string ProjectId { get; set; } = "";

        /// <summary>
        /// 工作计划标识
        /// </summary>
        public string PlanId { get; set; } = "";
        /// <summary>
        /// 日志标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 年份
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// 月份
        /// </summary>
        public int Month { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime Begin { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? End { get; set; }
        /// <summary>
        /// 提交时间
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? SubmitTime { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public int OperateType { get; set; }
        /// <summary>
        /// 操作内容
        /// </summary>
        public string OperateContent { get; set; } = "";
        /// <summary>
        /// 关联的工作项目归档文件
        /// </summary>
        public List<string> OperateFile { get; set; }
        /// <summary>
        /// 当前工时统计
        /// </summary>
        public double CostHour { get; set; }
        /// <summary>
        /// 监理审核工时
        /// </summary>
        public double PreCostHour { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 关联工作记录
        /// </summary>
        public List<string> WorkFileIds { get; set; } = new List<string>();
        public string Item { get; set; } = "";
        public string UserId { get; set; } = "";
        public OperationLog()
        {
            OperateFile = new List<string>();
            Status = 1;
        }
    }
}

using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 操作计划
    /// </summary>
    public class OperationPlan : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 项目标识
        /// </summary>
        public string ProjectId { get; set; } = "";
        /// <summary>
        /// 计划标题
        /// </summary>
        public string PlanTitle { get; set; } = "";
        /// <summary>
        /// 计划内容
        /// </summary>
        public string PlanContent { get; set; } = "";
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
        /// 发布时间
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? PublishTime { get; set; }
        /// <summary>
        /// 关联的工作项目归档文件
        /// </summary>
        public List<string> PlanFiles { get; set; }
        /// <summary>
        /// 总工时
        /// </summary>
        public double TotalHours { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }
        public OperationPlan()
        {
            Status = 1;
            PlanFiles = new List<string>();
        }
    }
}

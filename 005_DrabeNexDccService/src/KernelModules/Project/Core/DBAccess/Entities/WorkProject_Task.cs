using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;
using System.Security.Cryptography.X509Certificates;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目的任务
    /// </summary>
    public class WorkProject_Task : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 项目标识
        /// </summary>
        public string ProjectID { get; set; }

        /// <summary>
        /// 父级任务标识
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 优先级 0=低 1=中 2=高
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 进度 10=10% 20=20% 100=完成
        /// </summary>
        public int Progress { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? BeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// 主要负责人
        /// </summary>
        public string KeyUserId { get; set; }

        /// <summary>
        /// 负责人Id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 关联标识
        /// </summary>
        public string Links { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 任务分组
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 任务级别
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 项目年度
        /// </summary>
        public int? ProjectYear { get; set; }

        /// <summary>
        /// 关联里程碑
        /// </summary>
        public string ProjectMilepostID { get; set; }

        /// <summary>
        /// 年
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// 周
        /// </summary>
        public int Week { get; set; }

        /// <summary>
        /// 延期状态
        /// </summary>
        public int DelayStatus { get; set; }


        /// <summary>
        /// 资源
        /// </summary>
        public string Resource { get; set; }
        /// <summary>
        /// 工作计划
        /// </summary>
        public string Deliverables { get; set; }

        /// <summary>
        /// 审核状态 0=未审核 1=通过 2=拒绝
        /// </summary>
        public int AuditStatus { get; set; }
        /// <summary>
        /// 审核时间
        /// </summary>
        [BsonDateTimeOptions(Kind = DateTimeKind.Local)]
        public DateTime? AuditTime { get; set; }
        /// <summary>
        /// 审核备注
        /// </summary>
        public string AuditRemark { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; } = 1;
    }
}

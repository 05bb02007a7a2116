using MongoDB.Bson;
using System;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目的里程碑
    /// </summary>
    public class WorkProject_Milepost : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 项目标识
        /// </summary>
        public string ProjectID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int MilepostType { get; set; }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime? PlanBeginTime { get; set; }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        public DateTime? PlanEndTime { get; set; }

        /// <summary>
        /// 计划资源
        /// </summary>
        public string PlanResource { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? BeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// 资源
        /// </summary>
        public string Resource { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }

        public WorkProject_Milepost()
        {
            Status = 1;
        }
    }
}

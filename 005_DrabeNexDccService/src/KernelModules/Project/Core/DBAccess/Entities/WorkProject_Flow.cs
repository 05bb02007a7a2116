using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目的归档文件-办理流程
    /// </summary>
    public class WorkProject_FileFlow : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 工作项目归档文件标识
        /// </summary>
        public string FileID { get; set; }

        /// <summary>
        /// 步骤集
        /// </summary>
        public List<int> Steps { get; set; } = new List<int>();

        /// <summary>
        /// 当前步骤序号
        /// </summary>
        public int CurrentStep { get; set; }
                /// <summary>
        /// 审查人
        /// </summary>
        public string Checkers { get; set; } = string.Empty;
        /// <summary>
        /// 审核人
        /// </summary>
        public string Auditors { get; set; } = string.Empty;


        /// <summary>
        /// 是否-退回
        /// </summary>
        public int IsBack { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }
    }

    /// <summary>
    /// 工作项目的归档文件-办理流程-记录
    /// </summary>
    public class WorkProject_FileFlowRecord : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 工作项目归档文件标识
        /// </summary>
        public string FileID { get; set; } = string.Empty;

        /// <summary>
        /// 办理流程标识
        /// </summary>
        public string FlowID { get; set; } = string.Empty;

        /// <summary>
        /// 步骤序号
        /// </summary>
        public int Step { get; set; }

        /// <summary>
        /// 办理状态 0=否 1=是
        /// </summary>
        public int HandleStatus { get; set; }

        /// <summary>
        /// 办理备注
        /// </summary>
        public string HandleRemark { get; set; } = string.Empty;
        /// <summary>
        /// 环节描述
        /// </summary>
        public string Description { get; set; } = string.Empty;
    }

}

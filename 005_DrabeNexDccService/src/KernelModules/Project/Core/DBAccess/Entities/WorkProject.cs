namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目
    /// </summary>
    public class WorkProject : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 项目模板标识
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// 项目目录标识
        /// </summary>
        public string FileCategoryId { get; set; } = string.Empty;

        /// <summary>
        /// 项目类型
        /// </summary>
        public string WorkProjectType { get; set; } = string.Empty;
        /// <summary>
        /// 项目分组
        /// </summary>
        public string WorkProjectGroup { get; set; } = string.Empty;

        /// <summary>
        /// 项目年度
        /// </summary>
        public int? Year { get; set; }
        /// <summary>
        /// 项目编号
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 是否监测工时
        /// </summary>
        public bool IsCheck { get; set; }
        /// <summary>
        /// 是否审核
        /// </summary>
        public bool IsAudit { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 删除状态
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; } = 1;
    }
}

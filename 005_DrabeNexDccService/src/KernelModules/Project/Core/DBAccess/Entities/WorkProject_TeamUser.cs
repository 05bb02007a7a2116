namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目的队伍成员
    /// </summary>
    public class WorkProject_TeamUser : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 项目标识
        /// </summary>
        public string ProjectID { get; set; }

        /// <summary>
        /// 用户标识
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        public string Name { get; set; }= "";

        /// <summary>
        /// 是否管理员
        /// </summary>
        public bool IsManager { get; set; }
        /// <summary>
        /// 是否审查人
        /// </summary>
        public bool IsChecker { get; set; }
        /// <summary>
        /// 是否审核人
        /// </summary>
        public bool IsAuditor { get; set; }
    }



}

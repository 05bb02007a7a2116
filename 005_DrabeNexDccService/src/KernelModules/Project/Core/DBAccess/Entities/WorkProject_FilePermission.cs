namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目归档文件的用户权限
    /// </summary>
    public class WorkProject_FilePermission : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 项目标识
        /// </summary>
        public string ProjectID { get; set; } = string.Empty;

        /// <summary>
        /// 目录标识
        /// </summary>
        public string CatalogID { get; set; } = string.Empty;

        /// <summary>
        /// 文件标识
        /// </summary>
        public string FileID { get; set; } = string.Empty;

        /// <summary>
        /// 用户标识
        /// </summary>
        public string UserID { get; set; } = string.Empty;

        /// <summary>
        /// 可访问
        /// </summary>
        public bool CanAccess { get; set; }

        /// <summary>
        /// 可读取
        /// </summary>
        public bool CanRead { get; set; }
    }
}

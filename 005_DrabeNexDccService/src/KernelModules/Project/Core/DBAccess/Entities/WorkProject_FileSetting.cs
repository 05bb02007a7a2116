namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目归档规则设置
    /// </summary>
    public class WorkProject_FileSetting : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 临时库存储路径
        /// </summary>
        public string TempDir { get; set; } = "";

        /// <summary>
        /// 存储库路径
        /// </summary>
        public string StorageDir { get; set; } = "";

        /// <summary>
        /// 归档目录
        /// </summary>
        public string PlaceonPath { get; set; } = "";

        /// <summary>
        /// 加密存储 0=否 1=是
        /// </summary>
        public int Encryption { get; set; } = 1;

        /// <summary>
        /// 支持多版本设计
        /// </summary>
        public int Version { get; set; } = 1;

        /// <summary>
        /// 远端域名 示:http://xxx.xx.xx.xx:8080/
        /// </summary>
        public string InitDomain { get; set; } = string.Empty;

        /// <summary>
        /// 远程域名账号
        /// </summary>
        public string InitDomainUserName { get; set; } = string.Empty;

        /// <summary>
        /// 远程域名密码
        /// </summary>
        public string InitDomainPassword { get; set; } = string.Empty;
        /// <summary>
        /// 忽略文件规则 如:*.exe,*.doc
        /// </summary>
        public string IgnorePattern { get; set; } = string.Empty;

    }
}

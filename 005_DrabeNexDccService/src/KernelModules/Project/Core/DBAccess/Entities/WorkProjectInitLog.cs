using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目归档的文件同步日志
    /// </summary>
    public class WorkProjectInitLog : Framework.Connector.DBLite.EntityBase
    {

        /// <summary>
        /// 工作项目标识
        /// </summary>
        public string ProjectID { get; set; } = string.Empty;
        /// <summary>
        /// 远程中继库存储路径
        /// </summary>
        public string InitPath { get; set; } = string.Empty;

        /// <summary>
        /// 远程域
        /// </summary>
        public string Domain { get; set; } = string.Empty;

        /// <summary>
        /// 远程域账号
        /// </summary>
        public string User { get; set; } = string.Empty;

        /// <summary>
        /// 远程域账号密码
        /// </summary>
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; } = string.Empty;
        /// <summary>
        /// 处理状态 
        /// 小于0=处理有问题 小于等于1=未处理 大于1=已处理
        /// </summary>
        public int Status { get; set; }
    }
}

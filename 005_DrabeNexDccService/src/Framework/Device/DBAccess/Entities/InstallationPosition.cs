using DrabeNex.DccService.Framework.Connector.DBLite;
using MongoDB.Entities;

namespace DrabeNex.DccService.Framework.Device.DBAccess.Entities
{
    /// <summary>
    /// 安装位置
    /// </summary>
    [Collection("InstallationPositions")]
    public class InstallationPosition : EntityBase
    {
        /// <summary>
        /// 代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; } = 1;
    }
}

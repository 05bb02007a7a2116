/*
 * A named point table in the DevicePointTable collection that holds a list of device codes as
 * strings and can be marked Locked; DevicePointTableAccess filters on Code and Locked.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using MongoDB.Entities;

namespace DrabeNex.DccService.Framework.Device.DBAccess.Entities
{
    /// <summary>
    /// 点表信息
    /// </summary>
    [Collection("DevicePointTable")]
    public class DevicePointTable : EntityBase
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public bool Locked { get; set; }

        /// <summary>
        /// 设备的代码ID列表
        /// </summary>
        public List<string> DeviceCodes { get; set; } = new List<string>();
    }
}

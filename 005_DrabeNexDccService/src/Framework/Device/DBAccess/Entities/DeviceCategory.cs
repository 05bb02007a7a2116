/*
 * A device category stored in the DeviceCategories collection, forming a hierarchy through
 * ParentId. It carries a JSON config string, the Map, Reduce and Emit text, a string parameter
 * dictionary and a list of DeviceModule entries. Every string defaults to empty and every
 * collection to an empty instance, so a freshly constructed object has no null members.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using MongoDB.Entities;

namespace DrabeNex.DccService.Framework.Device.DBAccess.Entities
{
    /// <summary>
    /// 设备类型
    /// </summary>
    [Collection("DeviceCategories")]
    public class DeviceCategory : EntityBase
    {
        /// <summary>
        /// 设备型号
        /// </summary>
        public string Code { get; set; } = string.Empty;

        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 父ID
        /// </summary>
        public string ParentId { get; set; } = string.Empty;

        /// <summary>
        /// 备注及描述
        /// </summary>
        public string Desc { get; set; } = string.Empty;

        /// <summary>
        /// 类型
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Sort_Order { get; set; }

        /// <summary>
        /// 配置
        /// </summary>
        public string ConfigJson { get; set; } = string.Empty;

        /// <summary>
        /// Map Method
        /// </summary>
        public string Map { get; set; } = string.Empty;

        /// <summary>
        /// Reduce Method
        /// </summary>
        public string Reduce { get; set; } = string.Empty;

        /// <summary>
        /// Emit is stored as plain text like Map and Reduce; this class does not interpret any of
        /// them.
        /// </summary>
        public string Emit { get; set; } = string.Empty;

        /// <summary>
        /// Device control start & attach parameters
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// modules collection.
        /// </summary>
        public List<DeviceModule> Modules { get; set; } = new List<DeviceModule>();
    }
}

/*
 * One position fix of a device, stored in the LocationRecord collection: coordinates, speed and
 * direction, keyed by device SN and device code, plus optional address parts. LocationRecordAccess
 * pages these by device and AddTime.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using MongoDB.Entities;

namespace DrabeNex.DccService.Framework.Device.DBAccess.Entities
{
    /// <summary>
    /// 位置记录
    /// </summary>
    [Collection("LocationRecord")]
    public class LocationRecord : EntityBase
    {
        /// <summary>
        /// Longitude and latitude are plain doubles, and nothing in this class checks their range.
        /// </summary>
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        /// <summary>
        /// 速度
        /// </summary>
        public double Speed { get; set; }
        /// <summary>
        /// 相对方向
        /// </summary>
        public string Direction { get; set; }
        /// <summary>
        /// 指挥车设备SN.
        /// </summary>
        public string DeviceSN { get; set; }
        /// <summary>
        /// 指挥车编号
        /// </summary>
        public string DeviceCode { get; set; }

        /// <summary>
        /// Nation through Address are nullable with no initializer, so they start out null until
        /// something fills them in.
        /// </summary>
        public string? Nation { get; set; }
        /// <summary>
        /// 省份
        /// </summary>
        public string? Prov { get; set; }
        /// <summary>
        /// 城市
        /// </summary>
        public string? City { get; set; }
        /// <summary>
        /// 县区
        /// </summary>
        public string? Country { get; set; }
        /// <summary>
        /// 街道
        /// </summary>
        public string? Road { get; set; }
        /// <summary>
        /// 地方
        /// </summary>
        public string? Place { get; set; }

        /// <summary>
        /// 解析得到的地址
        /// </summary>
        public string? Address { get; set; }
    }
}

/*
 * A module entry embedded in the Modules lists of DeviceCategory and DeviceInfo, identified by SN
 * and carrying integer hardware type and status codes.
 */
namespace DrabeNex.DccService.Framework.Device.DBAccess.Entities
{
    public class DeviceModule
    {
        /// <summary>
        /// SN
        /// </summary>
        public string SN { get; set; } = string.Empty;

        /// <summary>
        /// 硬件类型
        /// </summary>
        public int HardwareType { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }
    }
}

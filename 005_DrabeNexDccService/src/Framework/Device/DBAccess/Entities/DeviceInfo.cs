/*
 * Describes one device stored in the Device collection, linked to its category by DeviceCategoryId
 * and to its metadata by MetaId, together with its modules and connection settings. Parameters
 * holds options such as serial-port settings as strings. The static GetDeviceParameter turns such
 * a dictionary into a typed tuple and falls back to defaults for any key that is missing.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using MongoDB.Entities;

namespace DrabeNex.DccService.Framework.Device.DBAccess.Entities
{
    [Collection("Device")]
    public class DeviceInfo : EntityBase
    {
        public string DeviceCategoryId { get; set; } = string.Empty;
        /// <summary>
        /// SN
        /// </summary>
        public string SN { get; set; } = string.Empty;
        /// <summary>
        /// 设备编号 - 产科编号
        /// </summary>
        public string Code { get; set; } = string.Empty;
        /// <summary>
        /// Token
        /// </summary>
        public string Token { get; set; } = string.Empty;
        /// <summary>
        /// 设备接口JSON数据
        /// </summary>
        public string DeviceInterface { get; set; } = string.Empty;
        /// <summary>
        /// 通信协议
        /// </summary>
        public string Protocal { get; set; } = string.Empty;

        /// <summary>
        /// 通信协议的称呼
        /// </summary>
        public string CTCProtocal { get; set; } = string.Empty;

        /// <summary>
        /// 宿主类型
        /// </summary>
        public string HostType { get; set; } = string.Empty;
        /// <summary>
        /// 对应的内核
        /// </summary>
        public string Kernel { get; set; } = string.Empty;
        /// <summary>
        /// 对应的虚拟机
        /// </summary>
        public string VirtualMachine { get; set; } = string.Empty;
        /// <summary>
        /// 配置信息
        /// 如串口的波特率参数，IP地址和端口号参数.
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// 状态.
        /// </summary>
        public int Status { get; set; } = 1;
        /// <summary>
        /// 元信息ID
        /// </summary>
        public string MetaId { get; set; } = string.Empty;
        /// <summary>
        /// 安装位置
        /// </summary>
        public string Location { get; set; } = string.Empty;

        /// <summary>
        /// modules collection.
        /// </summary>
        public List<DeviceModule> Modules { get; set; } = new List<DeviceModule>();

        /// <summary>
        /// These two strings are stored next to the Parameters dictionary, and GetDeviceParameter
        /// does not read them.
        /// </summary>
        public string StartParameters { get; set; }

        public string AttachParameters { get; set; }

        /// <summary>
        /// Returns (port, baud rate, data bits, write timeout, read timeout). A missing key keeps
        /// its default of 115200, 8, 1000 or 1000, and a missing "Port" gives null. TryGetValue is
        /// called on parameters directly, so it must not be null.
        /// </summary>
        public static (string, int, int, int, int) GetDeviceParameter(Dictionary<string, string> parameters)
        {
            var port = parameters.TryGetValue("Port", out string _port);
            var baudRate = 115200;
            if (parameters.TryGetValue("BaudRate", out string br))
            {
                // int.TryParse sets the target to 0 when parsing fails, so a "BaudRate" of "abc"
                // returns 0 rather than 115200; the same holds for data bits and both timeouts.
                int.TryParse(br, out baudRate);
            }
            var dataBits = 8;
            if (parameters.TryGetValue("DataBits", out string db))
            {
                int.TryParse(db, out dataBits);
            }

            // Write configs.
            var writeTimeout = 1000;
            if (parameters.TryGetValue("WriteTimeout", out string wt))
            {
                int.TryParse(wt, out writeTimeout);
            }

            // read conifgs.
            var readTimeout = 1000;
            if (parameters.TryGetValue("ReadTimeout", out string rt))
            {
                int.TryParse(rt, out readTimeout);
            }

            return new(_port, baudRate, dataBits, writeTimeout, readTimeout);
        }
    }
}

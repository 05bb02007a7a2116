/*
 * Holds what is known about one HTTP request: the client IP, an IP location record, the browser,
 * the operating system and the device type. Each is exposed through a read-only property backed by
 * a private field. The fields start with their initializer values: empty strings for IP, browser
 * and OS, and "unknown" for the device type. The parameterless constructor does no work of its
 * own, so these initial values are what a new instance reports.
 */
using Microsoft.AspNetCore.Http;

namespace DrabeNex.DccService.Framework.Contracts
{
    /// <summary>
    /// HTTP请求分析器 用于获取IP地址、IP具体地址 以及浏览器类型等信息
    /// </summary>

    public class HttpRequestAnalysiser
    {
        private IPLocInfo _ipAddress;

        private string _ip = string.Empty;
        private string _browser = "", _os = "";
        private string[] _keywords = new string[]{ //各种移动设备标识
                "nokia","sony","ericsson","mot","samsung","htc","sgh","lg",
                "sharp","sie-","philips","panasonic","alcatel","lenovo",
                "iphone","ipod","blackberry","meizu","android","netfront",
                "symbian", "ucweb", "windowsce", "palm", "operamini",
                "operamobi","opera mobi","openwave","nexusone","cldc",
                "midp","wap","mobile"
            }; //设备关键字
        private string _deviceType = "unknown";

        /// <summary>
        /// IP地址
        /// </summary>
        public string IP => _ip;
        /// <summary>
        /// IP详细地址
        /// </summary>
        public IPLocInfo IPAddress
        {
            // Creates an empty IPLocInfo on first access and returns that same instance
            // afterwards. Callers therefore never receive null and can fill its fields in place.
            get
            {
                if (_ipAddress == null)
                    _ipAddress = new IPLocInfo();
                return _ipAddress;
            }
        }
        /// <summary>
        /// 浏览器类型
        /// </summary>
        public string Browser => _browser;
        /// <summary>
        /// 操作系统
        /// </summary>
        public string OS => _os;
        /// <summary>
        /// 设备类型
        /// </summary>
        public string DeviceType => _deviceType;

        public HttpRequestAnalysiser()
        {

        }
    }
}

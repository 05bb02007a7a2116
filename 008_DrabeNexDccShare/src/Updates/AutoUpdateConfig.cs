using System;
namespace DrabeNex.DccShare.Updates {
    /// <summary>
    /// 自动更新配置
    /// </summary>
    public class AutoUpdateConfig {
        /// <summary>
        /// 检查升级的地址
        /// </summary>
        public string CheckUpdateUri { get; set; } = "https://downloads.example/download/client/ver.txt";
        /// <summary>
        /// 当前版本
        /// </summary>
        public Version CurrentVersion { get; set; } = new Version(0, 0, 0);
        /// <summary>
        /// 在配置文件中的节点
        /// </summary>
        public string Section { get; set; } = "";
    }
}

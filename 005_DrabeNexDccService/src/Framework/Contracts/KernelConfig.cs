using System;
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Contracts.Generic;

namespace DrabeNex.DccService.Framework.Contracts
{
    /// <summary>
    /// 内核配置
    /// </summary>
    public class KernelConfig
    {
        /// <summary>
        /// 内核名称
        /// </summary>
        public string Name { get; set; } = "";
        /// <summary>
        /// 内核标题
        /// </summary>
        public string Title { get; set; } = "";
        /// <summary>
        /// 内核验权token
        /// </summary>
        public string Authriation { get; set; } = "";
        /// <summary>
        /// 内核对象管理模式
        /// 
        /// [单例]
        /// 内核编码需要实现IKernel接口
        /// 
        /// [多例]
        /// 内核编码需要实现IWorker接口
        /// 可以根据AppId区分各个实例
        /// </summary>
        public KernelRunMode RunMode { get; set; } = KernelRunMode.SingleTon;
        /// <summary>
        /// 内核中使用的依赖注入
        /// </summary>
        public List<string> ProviderDependencyAssemblys { get; set; } = new List<string>();
        /// <summary>
        /// 内核依赖注入服务器实现程序集实现代码（在内核加载时动态编译）
        /// </summary>
        public string Provider { get; set; } = string.Empty;
        /// <summary>
        /// 虚拟机配置
        /// </summary>
        public List<VMConfig> VMS { get; set; } = new List<VMConfig>();
        /// <summary>
        /// 内核编码类型
        /// </summary>
        public KernelCodeType KernelCodeType { get; set; }
        /// <summary>
        /// 内核加载自动启动
        /// </summary>
        public bool AutoStart { get; set; }
    }
    /// <summary>
    /// VM配置
    /// </summary>
    public class VMConfig
    {
        /// <summary>
        /// VM类型
        /// </summary>
        public int Type { get; set; } = 0;
        /// <summary>
        /// 是否启动
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// VM名称
        /// </summary>
        public string? Name { get; set; }
        /// <summary>
        /// VM数据打包实现,解析内核间或内核与主机通讯规约
        /// </summary>
        public string VMInitDataPackager { get; set; } = "";
        /// <summary> 
        /// VM依赖的三方程序集
        /// </summary>
        public List<string> DependencyAssemblys { get; set; } = new List<string>();
        /// <summary>
        /// VM实现代码(在VM初始化时动态编译)
        /// </summary>
        public string Provider { get; set; } = string.Empty;
        /// <summary>
        /// VM指令格式编译实现代码
        /// </summary>
        public string ScriptBuilder { get; set; } = string.Empty;
        /// <summary>
        /// VM验权token
        /// </summary>
        public string Token { get; set; } = "";
        /// <summary>
        /// 是否具有SSL
        /// </summary>
        public bool SSL { get; set; } = false;
        /// <summary>
        /// 主机地址,内核开启VM时填写需要连接的主机IP信息
        /// </summary>
        public string IP { get; set; } = string.Empty;
        /// <summary>
        /// 主机服务端口,内核开启VM时填写需要连接的主机Port信息
        /// </summary>
        public int Port { get; set; } = 0;
    }
}

using DrabeNex.DccService.Framework;

namespace DrabeNex.DccService.Framework
{
    /// <summary>
    /// 进程退出委托
    /// </summary>
    public delegate void SysExit();
    /// <summary>
    /// 作用域委托
    /// </summary>
    public delegate void ScopeBridge(string scope, out DrabeNex.DccService.Framework.Contracts.AnyDTO result, params object[] parameters);

    /// <summary>
    /// 部署类型
    /// </summary>
    public enum DeploymentType
    {
        /// <summary>
        /// 本地模式
        /// </summary>
        Local=1,

        /// <summary>
        /// 主端模式
        /// </summary>
        Master,

        /// <summary>
        /// 从端模式
        /// </summary>
        Slave
    }
}

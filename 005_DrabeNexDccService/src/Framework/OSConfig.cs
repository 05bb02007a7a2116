/*
 * Defines the node configuration tree. OSConfig is the root and holds the optional Redis settings,
 * a flag for acting as the central broadcast node, the Deployment block with its Master client
 * settings, LDAP settings and two path roots. Redis stays null when absent. Every other nested
 * section starts as an empty instance, so a path such as Deployment.Master.Host never meets a null
 * on a new object.
 */
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Connector;

namespace DrabeNex.DccService.Framework;

#region 平台节点配置定义

/// <summary>
/// This type is internal, while the section types it refers to are public.
/// </summary>
class OSConfig
{
    #region 根属性

	/// <summary>
	/// 缓存服务
	/// </summary>
	/// <value></value>
    public RedisConfig? Redis { get; set; }

    /// <summary>
    /// 是否作为中央通告
    /// </summary>
    /// <value></value>
    public bool BroadcastService { get; set; }

	/// <summary>
	/// 节点配置
	/// </summary>
	/// <value></value>
	public Deployment Deployment { get; set; } = new Deployment();
    /// <summary>
    /// 集中用户身份服务器
    /// </summary>
    /// <value></value>
    public LdapSetting Ldap { get; set; } = new LdapSetting();
    /// <summary>
    /// 本地虚拟容器访问
    /// </summary>
    /// <value></value>
    public String VMContainerRoot { get; set; } = "";
    /// <summary>
    /// HMBOSMPa 接口根路径
    /// </summary>
    /// <value></value>
    public String HMBOSMPApi { get; set; } = "";
    #endregion
}
#endregion

#region 平台节点配置定义

public class Deployment
{
    #region 节点属性

    /// <summary>
    /// 节点类型
    /// </summary>
    /// <value></value>
	public DeploymentType DeploymentType { get; set; } = DeploymentType.Local;
    /// <summary>
    /// 节点Id
    /// </summary>
    /// <value></value>
    public String Id { get; set; } = "";
    /// <summary>
    /// 宿主IP地址
    /// </summary>
    /// <value></value>
    public String Host { get; set; } = "";
    /// <summary>
    /// 宿主Port
    /// </summary>
    /// <value></value>
    public int Port { get; set; }
    /// <summary>
    /// 宿主URI
    /// </summary>
    /// <value></value>
    public string Uri { get { return $"http://{Host}:{Port}"; } }
    /// <summary>
    /// 节点访问Token
    /// </summary>
    /// <value></value>
    public String Token { get; set; } = "";
    /// <summary>
    /// 中央通告节点
    /// </summary>
    /// <value></value>
    public MasterConfig Master { get; set; } = new MasterConfig();
    #endregion
}
/// <summary>
/// 中央API客户端配置
/// </summary>
public class MasterConfig
{
    public String Host { get; set; } = "";

    public int Port { get; set; }
    public String Uri { get { return $"http://{Host}:{Port}"; } }
}

#endregion

#region LDAP用户集中管理配置
//LDAP集中服务
public class LdapSetting
{
    /// <summary>
    /// Both LDAP values default to empty strings, not null.
    /// </summary>
    public string ConnStr { get; set; } = string.Empty;
    public string Fitler { get; set; } = string.Empty;
}
#endregion

/*
 * Records one release entry for an application, keyed by AppId. mustUpgrade defaults to false, and
 * every string, url included, starts null until assigned.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

public class App_UpdateLog : EntityBase
{
    public string AppId { get; set; }
    public string version { get; set; }
    public string title { get; set; }
    public string changelog { get; set; }
    /// <summary>
    /// 是否强制升级
    /// </summary>
    public bool mustUpgrade { get; set; }
    /// <summary>
    /// 版本更新路径，如果为空，则以应用域名作为地址获得
    /// </summary>
    public string url { get; set; }
}

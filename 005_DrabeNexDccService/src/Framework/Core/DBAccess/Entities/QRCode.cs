/*
 * Maps a QR scene to a URL and the data it refers to. There is no constructor, so the strings
 * start null and DataType starts at 0.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

public class QRCode : EntityBase
{
    /// <summary>
    /// 场景
    /// </summary>
    public string SceneId { get; set; }
    /// <summary>
    /// 链接
    /// </summary>
    public string Url { get; set; }
    /// <summary>
    /// 数据Id
    /// </summary>
    public string DataId { get; set; }
    /// <summary>
    /// 数据类型
    /// </summary>
    public int DataType { get; set; }
}

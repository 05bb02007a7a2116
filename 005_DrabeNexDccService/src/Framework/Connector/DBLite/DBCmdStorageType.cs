/*
 * Where database commands are stored: a resource directory (0, the default) or embedded resources
 * (1).
 */
using static DrabeNex.DccService.Framework.OSRuntime;

namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    public enum DBCmdStorageType
    {
        /// <summary>
        /// 来源于资源目录
        /// </summary>
        Dir = 0,
        /// <summary>
        /// 来源于内嵌资源
        /// </summary>
        EmbeddedResource = 1
    }
}

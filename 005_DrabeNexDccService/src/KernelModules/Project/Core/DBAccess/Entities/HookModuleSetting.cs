/*
 * Stores a module record made of a name, a code, a provider string and a key/value parameter
 * dictionary, plus a status.
 */
using MongoDB.Bson.Serialization.Attributes;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{

    /// <summary>
    /// WorkProject_FileCatalogHookerModuleSetting refers to these records by HookModuleId. A new
    /// instance starts with an empty Parameters dictionary and Status 1.
    /// </summary>
    public class HookModuleSetting : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 模块名称
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// 模块Code
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 类名
        /// </summary>
        public string Provider { get; set; }

        /// <summary>
        /// 参数配置
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; } = 1;
    }


}

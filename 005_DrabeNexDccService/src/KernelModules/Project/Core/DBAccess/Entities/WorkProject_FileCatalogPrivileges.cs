using MongoDB.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目归档目录权限
    /// </summary>
    public class WorkProject_FileCatalogPrivileges : Framework.Connector.DBLite.EntityBase
    {

        /// <summary>
        /// 工作项目归档目录标识
        /// </summary>
        public string WorkProjectFileCatalogId { get; set; }  


        /// <summary>
        /// 操作权限对象类型
        /// </summary>
        public int ObjectType { get; set; }

        /// <summary>
        /// 操作权限对象
        /// </summary>
        public string Objects { get; set; }
        /// <summary>
        /// 操作权限集合
        /// </summary>
        public List<string> Privileges { get; set; } = new List<string>();

    }


}

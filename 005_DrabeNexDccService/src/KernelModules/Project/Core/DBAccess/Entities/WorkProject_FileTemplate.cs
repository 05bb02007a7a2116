/*
 * Describes a catalog template: a named record with a status and a flat list of items. Each item
 * is a node that carries its own ID and a ParentID.
 */
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{
    /// <summary>
    /// 工作项目归档目录模板
    /// </summary>
    public class WorkProject_FileCatalogTemplate : Framework.Connector.DBLite.EntityBase
    {
 
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Starts empty rather than null, so code can add items or loop over them without a null
        /// check.
        /// </summary>
        public List<WorkProject_FileCatalogTemplateItem> Items { get; set; } =new List<WorkProject_FileCatalogTemplateItem>();
    }


    /// <summary>
    /// 工作项目归档目录模板内容
    /// </summary>
    public class WorkProject_FileCatalogTemplateItem 
    {

        /// <summary>
        /// ParentID values on other items point to this string; nothing here checks that a parent
        /// exists or that the links contain no cycle.
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 父级标识
        /// </summary>
        public string ParentID { get; set; }

        public string Name { get; set; }

        public int Sort { get; set; }

        /// <summary>
        /// These three int flags match the names of the fields with the same role on
        /// WorkProject_FileCatalog.
        /// </summary>
        public int IsVersion { get; set; }

        public int IsEncryption { get; set; }

        public int IsCostingMonitor { get; set; }

    }
}

using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities
{

    /// <summary>
    /// 工作项目归档目录
    /// </summary>
    public class WorkProject_FileCatalog : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 项目标识
        /// </summary>
        public string ProjectID { get; set; }

        /// <summary>
        /// 父层级标识
        /// </summary>
        public string ParentID { get; set; } = string.Empty;

        /// <summary>
        /// 父级列表标识
        /// </summary>
        public string ParentRoute { get; set; } = string.Empty;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int Sort_Order { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// 模板文件
        /// </summary>
        public string Template_File { get; set; }

        /// <summary>
        /// 模板标识
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// 支持多版本
        /// </summary>
        public int IsVersion { get; set; }
        /// <summary>
        /// 监测项目工时
        /// </summary>
        public int IsCostingMonitor { get; set; }
        /// <summary>
        /// 加密存储
        /// </summary>
        public int IsEncryption { get; set; }
        /// <summary>
        /// 查看权限类型
        /// </summary>
        public int ViewType { get; set; }
        /// <summary>
        /// 编辑权限类型
        /// </summary>
        public int EditType { get; set; }
        /// <summary>
        /// 管理权限类型
        /// </summary>
        public int CatalogManagersType { get; set; }
        /// <summary>
        /// 查看权限集合
        /// </summary>
        public string ViewPermissions { get; set; } = "";

        /// <summary>
        /// 编辑权限集合
        /// </summary>
        public string EditPermissions { get; set; } = "";
        /// <summary>
        /// 管理权限集合
        /// </summary>
        public string CatalogManagers { get; set; } = "";

    }


    /// <summary>
    /// 工作项目归档目录 - 钩子模块配置
    /// </summary>
    public class WorkProject_FileCatalogHookerModuleSetting : Framework.Connector.DBLite.EntityBase
    {
        /// <summary>
        /// 关联的钩子模块标识
        /// </summary>
        public string HookModuleId { get; set; }
        /// <summary>
        /// 工作项目归档目录标识
        /// </summary>
        public string WorkProjectFileCatalogId { get; set; }

        /// <summary>
        /// 状态 0=不启用 1=启用
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 参数配置
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; }
        public WorkProject_FileCatalogHookerModuleSetting()
        {
            Parameters = new Dictionary<string, string>();
        }
    }

}

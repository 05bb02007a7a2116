/*
 * Reads hook-module settings attached to file catalogs, optionally narrowed by status. Each query
 * starts from a base predicate: by catalog, by catalog and hook module, or an always-true one. A
 * status equality test is added with And only when a status is supplied. Matches are returned
 * oldest first by AddTime through the base class.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;


namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectFileCatalogHookerModuleSettingAccess : BaseAccess<WorkProject_FileCatalogHookerModuleSetting>
    {
        public WorkProjectFileCatalogHookerModuleSettingAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// 获取目录钩子模块设置列表
        /// </summary>
        public List<WorkProject_FileCatalogHookerModuleSetting> GetWorkProject_FileCatalogHookerModuleSettingsByCategoryId(string categoryId,int? status=null)
        {
            // categoryId is matched against WorkProjectFileCatalogId, so it carries a catalog ID;
            // a null status returns settings of every status.
            ISpecification<WorkProject_FileCatalogHookerModuleSetting> searchSpec = Specification<WorkProject_FileCatalogHookerModuleSetting>.Create(p => p.WorkProjectFileCatalogId == categoryId);
            if (status.HasValue)
            {
                // status.Value is read only on this path, after HasValue has been checked.
                searchSpec = searchSpec.And(Specification<WorkProject_FileCatalogHookerModuleSetting>.Create(p => p.Status == status.Value));
            }
            return GetAll(searchSpec, o => o.AddTime, SortOrder.Ascending);
        }



        /// <summary>
        /// 获取目录钩子模块设置
        /// </summary>
        public List<WorkProject_FileCatalogHookerModuleSetting> GetWorkProject_FileCatalogHookerModuleSettings(string categoryId, string hookModuleId, int? status = null)
        {
            // Both IDs must match exactly; every row sharing the pair comes back in the list, not
            // just one.
            ISpecification<WorkProject_FileCatalogHookerModuleSetting> searchSpec = Specification<WorkProject_FileCatalogHookerModuleSetting>.Create(p => p.WorkProjectFileCatalogId == categoryId && p.HookModuleId==hookModuleId);
            if (status.HasValue)
            {
                searchSpec = searchSpec.And(Specification<WorkProject_FileCatalogHookerModuleSetting>.Create(p => p.Status == status.Value));
            }

            return GetAll(searchSpec, o => o.AddTime, SortOrder.Ascending);
        }




        /// <summary>
        /// 获取目录钩子模块设置
        /// </summary>
        public List<WorkProject_FileCatalogHookerModuleSetting> GetWorkProject_FileCatalogHookerModuleSettings(int? status = null)
        {
            // The always-true start lets the optional status test be added; without a status,
            // settings across all catalogs are returned.
            ISpecification<WorkProject_FileCatalogHookerModuleSetting> searchSpec = Specification<WorkProject_FileCatalogHookerModuleSetting>.Create(p => true);

            if (status.HasValue)
            {
                searchSpec = searchSpec.And(Specification<WorkProject_FileCatalogHookerModuleSetting>.Create(p => p.Status == status.Value));
            }

            return GetAll(searchSpec, o => o.AddTime, SortOrder.Ascending);
        }
    }
}

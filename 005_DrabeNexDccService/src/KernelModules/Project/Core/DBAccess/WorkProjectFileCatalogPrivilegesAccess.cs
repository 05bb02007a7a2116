/*
 * Looks up the access-rights record of a file catalog by matching the given ID against
 * WorkProjectFileCatalogId and returning one record through the base class's Single.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;


namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectFileCatalogPrivilegesAccess : BaseAccess<WorkProject_FileCatalogPrivileges>
    {
        public WorkProjectFileCatalogPrivilegesAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// 获取一条权限数据
        /// </summary>
        public WorkProject_FileCatalogPrivileges GetSingleByCategoryId(string categoryId)
        {
            // One rights record per catalog is expected here; what comes back when none or several
            // match is decided by Single in the base class.
            ISpecification<WorkProject_FileCatalogPrivileges> searchSpec = Specification<WorkProject_FileCatalogPrivileges>.Create(p => p.WorkProjectFileCatalogId == categoryId);
            return Single(searchSpec);
        }
    }
}

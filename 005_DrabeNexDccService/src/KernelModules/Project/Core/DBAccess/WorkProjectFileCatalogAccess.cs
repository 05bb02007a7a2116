/*
 * Reads project file catalogs and issues sequential catalog codes. Each query builds a
 * specification predicate, joins optional filters with And, and passes it with one or two sort
 * keys to the base class, which runs it against the injected context. Most lists order by
 * Sort_Order, breaking ties with the newest AddTime. The parent-based lists sort descending, while
 * the capped child list sorts ascending. Codes come from an increment kept by the context under
 * the project code and are returned as zero-padded text.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;


namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public sealed class WorkProjectFileCatalogAccess : BaseAccess<WorkProject_FileCatalog>
    {
        public WorkProjectFileCatalogAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }


        public string GenerateCode(string projectCode)
        {
            // The number comes from the context's increment for projectCode; this method keeps no
            // counter of its own.
            int nextId = _context.GetNextIncrement(projectCode, 1, 1);
            // Values up to 9999 are padded to four digits: 7 becomes "0007" and 123 becomes
            // "0123". From 10000 on, the plain number is returned, so codes widen to five digits,
            // and "10000" sorts before "9999" as a string.
            if (nextId <= 9999)
            {
                return nextId.ToString().PadLeft(4,'0');
            }
            return nextId.ToString();
        }



        public WorkProject_FileCatalog SingleCatalogByName(string parentId, string name)
        {
            // Both ParentID and Name must match, so the same name under different parents gives
            // different catalogs.
            ISpecification<WorkProject_FileCatalog> searchSpec = Specification<WorkProject_FileCatalog>.Create(p => p.ParentID == parentId && p.Name == name);
            return Single(searchSpec);
        }




        public List<WorkProject_FileCatalog> GetCatalogList(string[] ids)
        {
            ISpecification<WorkProject_FileCatalog> searchSpec = Specification<WorkProject_FileCatalog>.Create(p => ids.Contains(p.ID));
            // IDs that match nothing are simply absent. The order of ids is not kept; results
            // follow Sort_Order ascending, then the newest AddTime.
            return GetAll(searchSpec, o => o.Sort_Order, SortOrder.Ascending,o=>o.AddTime,SortOrder.Descending);
        }

        public List<WorkProject_FileCatalog> GetCatalogList(string name, string parentId)
        {
            // The always-true start lets each optional filter be added with And; with both
            // arguments null or empty, every catalog is returned.
            ISpecification<WorkProject_FileCatalog> searchSpec = Specification<WorkProject_FileCatalog>.Create(p => true);
            if (!string.IsNullOrEmpty(name))
            {
                // This is a substring test, so "Plan" matches "Site Plan".
                searchSpec = searchSpec.And(Specification<WorkProject_FileCatalog>.Create(p => p.Name.Contains(name)));
            }
            if (!string.IsNullOrEmpty(parentId))
            {
                searchSpec = searchSpec.And(Specification<WorkProject_FileCatalog>.Create(p => p.ParentID == parentId));
            }
            return GetAll(searchSpec, o => o.Sort_Order, SortOrder.Descending);
        }


        public List<WorkProject_FileCatalog> GetCatalogListByParentId(string parentId)
        {
            ISpecification<WorkProject_FileCatalog> searchSpec = Specification<WorkProject_FileCatalog>.Create(p => p.ParentID == parentId);
            // Unlike the overload above, a null or empty parentId is not skipped; it is compared
            // directly with ParentID.
            return GetAll(searchSpec, o => o.Sort_Order, SortOrder.Descending).ToList();
        }


        public List<WorkProject_FileCatalog> GetTopCatalogs(string parentId, int top)
        {
            ISpecification<WorkProject_FileCatalog> searchSpec = Specification<WorkProject_FileCatalog>.Create(p => p.ParentID == parentId);

            // A top of zero or less means no cap, so all children are returned.
            if (top > 0)
            {
                // This calls the context directly, and Take trims the ordered list the context
                // returns, e.g. top 3 keeps the three lowest Sort_Order values.
                return _context.GetAll(searchSpec, x => x.Sort_Order, SortOrder.Ascending)
                    .Take(top).ToList();
            }
            else
            {
                return _context.GetAll(searchSpec, x => x.Sort_Order, SortOrder.Ascending).ToList();
            }

        }

        public List<WorkProject_FileCatalog> GetAllByProject(string[] projectIds)
        {
            ISpecification<WorkProject_FileCatalog> searchSpec = Specification<WorkProject_FileCatalog>.Create(p => projectIds.Contains(p.ProjectID));
            // The order matches the ID-set overload: Sort_Order ascending, then the newest
            // AddTime.
            return GetAll(searchSpec, o => o.Sort_Order, SortOrder.Ascending, o => o.AddTime, SortOrder.Descending);
        }
        public List<WorkProject_FileCatalog> GetAllByProject(string projectId)
        {
            ISpecification<WorkProject_FileCatalog> searchSpec = Specification<WorkProject_FileCatalog>.Create(p =>
                projectId == p.ProjectID);
            return GetAll(searchSpec, t => t.Sort_Order, SortOrder.Ascending, t => t.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 查找非一级目录数量
        /// </summary>
        public int CountAllByProject(string[] projectIds)
        {
            // Catalogs with a null, empty or whitespace ParentID count as top level and are left
            // out. For a project with one root and three children, the result is 3.
            ISpecification<WorkProject_FileCatalog> searchSpec = Specification<WorkProject_FileCatalog>.Create(p => projectIds.Contains(p.ProjectID) && !string.IsNullOrWhiteSpace(p.ParentID));
            return Count(searchSpec);
        }

    }
}

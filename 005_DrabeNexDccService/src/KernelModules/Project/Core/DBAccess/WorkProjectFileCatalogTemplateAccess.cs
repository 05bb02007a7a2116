/*
 * Reads catalog templates by exact name, as a paged list filtered by keyword and status, or as a
 * full list filtered by status. Filters start from an always-true predicate and are added with And
 * only when a value is supplied. Both lists put the newest AddTime first.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;


namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectFileCatalogTemplateAccess : BaseAccess<WorkProject_FileCatalogTemplate>
    {
        public WorkProjectFileCatalogTemplateAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }


        public WorkProject_FileCatalogTemplate SingleByName(string name)
        {
            ISpecification<WorkProject_FileCatalogTemplate> searchSpec = Specification<WorkProject_FileCatalogTemplate>.Create(p => p.Name == name);
            return Single(searchSpec);
        }


        public List<WorkProject_FileCatalogTemplate> PageEntitiesBg(PageInfo pi, string kw, int? status)
        {
            ISpecification<WorkProject_FileCatalogTemplate> searchSpec = Specification<WorkProject_FileCatalogTemplate>.Create(p => true);
            // A keyword that is null, empty or whitespace adds no filter.
            if (!string.IsNullOrWhiteSpace(kw))
            {
                var search_kw = kw.ToLower();
                // The keyword is matched as a substring ignoring case, so "plan" matches "Site
                // PLAN".
                searchSpec = searchSpec.And(Specification<WorkProject_FileCatalogTemplate>.Create(p => p.Name.Contains(search_kw, StringComparison.CurrentCultureIgnoreCase)));
            }
            if (status != null)
            {
                // Without the null check above, a null status would be compared against Status
                // instead of being skipped.
                searchSpec = searchSpec.And(Specification<WorkProject_FileCatalogTemplate>.Create(p => p.Status == status));
            }
            // Paging is driven by pi, and because rows are ordered newest AddTime first, the first
            // page holds the most recent templates.
            return GetPage(pi, searchSpec, o => o.AddTime, SortOrder.Descending);
        }



        public List<WorkProject_FileCatalogTemplate> GetAllSelect(int? status)
        {
            ISpecification<WorkProject_FileCatalogTemplate> searchSpec = Specification<WorkProject_FileCatalogTemplate>.Create(p => true);
            if (status != null)
            {
                searchSpec = searchSpec.And(Specification<WorkProject_FileCatalogTemplate>.Create(p => p.Status == status));
            }
            // Unlike the paged query, this returns every match in one list and applies no keyword
            // filter.
            return GetAll(searchSpec, o => o.AddTime, SortOrder.Descending);
        }

    }
}

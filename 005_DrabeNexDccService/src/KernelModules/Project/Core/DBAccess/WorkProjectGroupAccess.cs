/*
 * Searches project groups by an optional name keyword and status, returning a full list, a page,
 * or a single group looked up by exact name. Both list methods build the same spec and sort by
 * Sort ascending, then newest AddTime first among equal Sort values.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectGroupAccess : BaseAccess<WorkProject_Group>
    {
        public WorkProjectGroupAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        public List<WorkProject_Group> GetList(string kw = null, int? status = null)
        {
            // The always-true spec lets each optional filter be chained with And. A null or empty
            // kw and a null status add nothing, so all groups are returned.
            var spec = Specification<WorkProject_Group>.Create(p => true);
            if (!string.IsNullOrEmpty(kw))
            {
                spec = spec.And(Specification<WorkProject_Group>.Create(p => p.Name.Contains(kw)));
            }
            if (status != null)
            {
                spec = spec.And(Specification<WorkProject_Group>.Create(p => p.Status == status.Value));
            }
            return GetAll(spec, o => o.Sort, SortOrder.Ascending, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// Uses the same filters and ordering as GetList, with paging taken from pi by the
        /// inherited GetPage.
        /// </summary>
        public List<WorkProject_Group> GetPage(PageInfo pi, string kw, int? status = null)
        {
            var spec = Specification<WorkProject_Group>.Create(p => true);
            if (!string.IsNullOrEmpty(kw))
            {
                spec = spec.And(Specification<WorkProject_Group>.Create(p => p.Name.Contains(kw)));
            }
            if (status != null)
            {
                spec = spec.And(Specification<WorkProject_Group>.Create(p => p.Status == status.Value));
            }
            return GetPage(pi, spec, o => o.Sort, SortOrder.Ascending, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// Matches the exact name, unlike the keyword search, which matches any part of Name.
        /// </summary>
        public WorkProject_Group SingleByName(string name)
        {
            var spec = Specification<WorkProject_Group>.Create(p => p.Name == name);
            return Single(spec);
        }

    }
}

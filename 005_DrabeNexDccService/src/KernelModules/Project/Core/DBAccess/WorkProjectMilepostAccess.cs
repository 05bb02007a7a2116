/*
 * Reads project milestone records. Both methods start from an always-true specification and add an
 * AND clause for each filter that was supplied, so a filter that is left out never restricts the
 * result. The list method returns every match. The page method passes the same predicate, with the
 * caller's PageInfo, to GetPage. Both sort oldest AddTime first.
 */
using LiteDB;
using MongoDB.Driver;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectMilepostAccess : BaseAccess<WorkProject_Milepost>
    {
        public WorkProjectMilepostAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// 获取项目节点列表
        /// </summary>
        public List<WorkProject_Milepost> ListWorkProjectMileposts(string name, string projectId = null, int? status = null)
        {
            // Starting with p => true lets each optional clause be added with And. With no filters
            // at all, the query returns every milestone.
            var q = Specification<WorkProject_Milepost>.Create(p => true);
            if (!string.IsNullOrEmpty(name))
            {
                // The name match is a substring test, so "des" matches a name containing "des". A
                // null or empty name adds no clause.
                q = q.And(Specification<WorkProject_Milepost>.Create(p => p.Name.Contains(name)));

            }
            if (!string.IsNullOrEmpty(projectId))
            {
                q = q.And(Specification<WorkProject_Milepost>.Create(p => p.ProjectID == projectId));

            }
            if (status != null)
            {
                // status.Value is read inside the lambda, which is only created after the null
                // check.
                q = q.And(Specification<WorkProject_Milepost>.Create(p => p.Status == status.Value));
            }

            return base.GetAll(q, o => o.AddTime, SortOrder.Ascending);
        }
        /// <summary>
        /// 分页查询项目节点
        /// </summary>
        public List<WorkProject_Milepost> PageList(PageInfo pi, string name, string projectId, int? status = null)
        {
            var q = Specification<WorkProject_Milepost>.Create(p => true);
            if (!string.IsNullOrEmpty(name))
            {
                q = q.And(Specification<WorkProject_Milepost>.Create(p => p.Name.Contains(name)));

            }
            if (!string.IsNullOrEmpty(projectId))
            {
                q = q.And(Specification<WorkProject_Milepost>.Create(p => p.ProjectID == projectId));

            }
            if (status != null)
            {
                q = q.And(Specification<WorkProject_Milepost>.Create(p => p.Status == status.Value));
            }

            // This uses the same filter chain as ListWorkProjectMileposts and differs only in
            // paging through pi, so a change to one chain should be made to both.
            return GetPage(pi, q, o => o.AddTime, SortOrder.Ascending);

        }

    }
}

/*
 * Queries project work tasks. Each query starts from an always-true specification and narrows it
 * with an AND clause for each filter that is supplied, skipping null or empty ones. The filtered
 * list and the by-ID list return every match, newest AddTime first. PageList uses its own, partly
 * different set of filters and passes it, with the caller's PageInfo, to GetPage in the same
 * order.
 */
using LiteDB;
using MongoDB.Driver;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System.Text.RegularExpressions;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectTaskAccess : BaseAccess<WorkProject_Task>
    {
        public WorkProjectTaskAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// 获取工作任务
        /// </summary>
        public List<WorkProject_Task> ListWorkProjectTasks(int? year, int? week, DateTime? begin, DateTime? end, string projectId, string group, int? status = null)
        {
            var q = Specification<WorkProject_Task>.Create(p => true);
            if (year != null)
            {
                q = q.And(Specification<WorkProject_Task>.Create(p => p.Year == year));

            }
            if (week != null)
            {
                q = q.And(Specification<WorkProject_Task>.Create(p => p.Week == week));

            }
            if (begin != null)
            {
                // Together with the end clause, this keeps only tasks that lie wholly inside the
                // range: BeginTime at or after begin and EndTime at or before end. A task that
                // crosses either bound is dropped.
                q = q.And(Specification<WorkProject_Task>.Create(p => p.BeginTime >= begin));

            }
            if (end != null)
            {
                q = q.And(Specification<WorkProject_Task>.Create(p => p.EndTime <= end));

            }

            if (!string.IsNullOrEmpty(projectId))
            {
                q = q.And(Specification<WorkProject_Task>.Create(p => p.ProjectID == projectId));

            }

            if (!string.IsNullOrEmpty(group))
            {
                // One value is tested against both Group and Name, so a task matches if either
                // field equals it exactly.
                q = q.And(Specification<WorkProject_Task>.Create(p => p.Group == group || p.Name == group));
            }

            if (status != null)
            {
                q = q.And(Specification<WorkProject_Task>.Create(p => p.Status == status.Value));
            }

            return GetAll(q, o => o.AddTime, SortOrder.Descending);
        }
        /// <summary>
        /// 获取工作任务
        /// </summary>
        public List<WorkProject_Task> ListWorkProjectTasks(string[] ids)
        {
            // Only tasks whose ID appears in ids are returned, so an empty array matches nothing.
            var q = Specification<WorkProject_Task>.Create(p => ids.Contains(p.ID));
            return GetAll(q, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 分页检索项目工作任务
        /// </summary>
        public List<WorkProject_Task> PageList(PageInfo pi, int? year, int? week, DateTime? date, string name, string userId, string projectId, string milepostId, int? status = null)
        {
            var q = Specification<WorkProject_Task>.Create(p => true);
            if (!string.IsNullOrEmpty(name))

            {
                // Both the search text and the stored Name are lowercased, so this match ignores
                // case, unlike the name filters for milestones and types. The lowercased copy is
                // made once, outside the lambda.
                var searchName = name.ToLower();
                q = q.And(Specification<WorkProject_Task>.Create(p => p.Name.ToLower().Contains(searchName)));

            }
            if (year != null)
            {
                q = q.And(Specification<WorkProject_Task>.Create(p => p.Year == year));

            }
            if (week != null)
            {
                q = q.And(Specification<WorkProject_Task>.Create(p => p.Week == week));

            }
            if (date != null)
            {
                // Keeps tasks whose span covers the given moment: BeginTime no later than date and
                // EndTime no earlier, inclusive at both ends.
                q = q.And(Specification<WorkProject_Task>.Create(p => p.BeginTime <= date && p.EndTime >= date));

            }

            if (!string.IsNullOrEmpty(userId))
            {
                // UserId is tested with Contains, not with equality.
                q = q.And(Specification<WorkProject_Task>.Create(p => p.UserId.Contains(userId)));
            }
            if (!string.IsNullOrEmpty(projectId))
            {
                q = q.And(Specification<WorkProject_Task>.Create(p => p.ProjectID == projectId));

            }
            if (!string.IsNullOrEmpty(milepostId))
            {
                // Limits the result to tasks linked to one milestone through ProjectMilepostID.
                q = q.And(Specification<WorkProject_Task>.Create(p => p.ProjectMilepostID == milepostId));

            }
            if (status != null)
            {
                q = q.And(Specification<WorkProject_Task>.Create(p => p.Status == status.Value));
            }

            return GetPage(pi, q, o => o.AddTime, SortOrder.Descending);


        }


    }

}

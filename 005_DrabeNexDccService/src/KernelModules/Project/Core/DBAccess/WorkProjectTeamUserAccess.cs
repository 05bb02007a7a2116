/*
 * Reads and deletes team-member records that link users to projects. Lookups can go by user, by a
 * set of project IDs with an optional manager flag, or by project plus a name keyword. Deletion
 * removes every member row of one or more projects.
 */
using LiteDB;
using MongoDB.Driver;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectTeamUserAccess : BaseAccess<WorkProject_TeamUser>
    {
        public WorkProjectTeamUserAccess(IDBContextAdapter dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// 删除项目，删掉用户权限
        /// </summary>
        public void DeleteByProjectID(string projectId)
        {

            // projectId may hold several IDs separated by commas, so "a,b" deletes the members of
            // projects a and b. A null projectId throws here, before any query is built.
            var projectIdArray = projectId.Split(',').ToArray();
            var q = Specification<WorkProject_TeamUser>.Create(p => projectIdArray.Contains(p.ProjectID));
            Delete(q);
        }


        /// <summary>
        /// 获取用户所属项目权限
        /// </summary>
        public List<WorkProject_TeamUser> GetAllByUserID(string userId)
        {

            var q = Specification<WorkProject_TeamUser>.Create(p => p.UserId == userId);
            return GetAll(q);
        }

        /// <summary>
        /// 获取多个项目管理员列表
        /// </summary>
        public List<WorkProject_TeamUser> GetAllByProjectID(string[] projectIds, bool? isManager = null)
        {
            // Members of any of the given projects are returned. An empty array gives an empty
            // list.
            var q = Specification<WorkProject_TeamUser>.Create(p => projectIds.Contains(p.ProjectID));
            if (isManager != null)
            {
                // When isManager is set, only managers (true) or only non-managers (false) remain.
                // Null keeps both.
                q = q.And(Specification<WorkProject_TeamUser>.Create(p => p.IsManager == isManager));
            }
            return GetAll(q);
        }


        /// <summary>
        /// 获取项目人员列表
        /// </summary>
        public List<WorkProject_TeamUser> ListWorkProjectTeamUsers(string projectId, string kw = "")
        {
            var q = Specification<WorkProject_TeamUser>.Create(p => true);
            if (!string.IsNullOrEmpty(projectId))
            {
                q = q.And(Specification<WorkProject_TeamUser>.Create(p => p.ProjectID == projectId));
            }
            if (!string.IsNullOrEmpty(kw))
            {
                // The keyword match on Name ignores case under the current culture, unlike the
                // plain Contains used in the other files.
                q = q.And(Specification<WorkProject_TeamUser>.Create(p => p.Name.Contains(kw, StringComparison.CurrentCultureIgnoreCase)));
            }
            return GetAll(q, o => o.AddTime, SortOrder.Ascending);
        }
    }
}

/*
 * Looks up the file permission rows of one user, optionally limited to a set of project IDs,
 * through the inherited GetAll.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectFilePermissionAccess : BaseAccess<WorkProject_FilePermission>
    {
        public WorkProjectFilePermissionAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// 获取用户一组特定工程的权限记录
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="projectIds"></param>
        /// <returns></returns>
        public List<WorkProject_FilePermission> GetAllByUserID(string userId, string[] projectIds)
        {
            // A blank or null userId returns an empty list without running any query, instead of
            // matching rows whose UserID is empty.
            if (string.IsNullOrWhiteSpace(userId))
                return new List<WorkProject_FilePermission>();

            ISpecification<WorkProject_FilePermission> spec = Specification<WorkProject_FilePermission>.Create(p => userId == p.UserID);
            // A null or empty projectIds leaves the project filter off, so every permission row of
            // the user is returned, whatever its project.
            if (projectIds != null && projectIds.Length > 0)
                spec = spec.And(Specification<WorkProject_FilePermission>.Create(p => projectIds.Contains(p.ProjectID)));

            return GetAll(spec);
        }

    }
}

/*
 * Stores the links between users and roles, each row carrying app, role and user IDs. It lists
 * links by role or by users within an app. It also bulk-deletes links by user or by role, so
 * memberships can be cleared while the App_Role rows themselves stay.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess;

public class AppRoleUserAccess : BaseAccess<App_Role_User>
{
    public AppRoleUserAccess(IDBContextAdapter dbContext) : base(dbContext)
    {
    }

    public List<App_Role_User> GetListByRoleId(string roleId)
    {
        ISpecification<App_Role_User> spec = Specification<App_Role_User>.Create(t => t.RoleID == roleId);
        return GetAll(spec, t => t.AddTime, SortOrder.Descending);
    }

    public List<App_Role_User> GetListByUserId(string appId, string userId)
    {
        ISpecification<App_Role_User> spec = Specification<App_Role_User>.Create(t => t.AppID == appId);

        // userId may hold several IDs separated by commas, which are split without trimming; null
        // or empty returns every link of the app.
        if (!String.IsNullOrEmpty(userId))
        {
            var userIdArray = userId.Split(',').ToArray();
            spec = spec.And(Specification<App_Role_User>.Create(t => userIdArray.Contains(t.UserID)));
        }

        return GetAll(spec, t => t.AddTime, SortOrder.Descending);
    }

    public void DelOfUser(string appId, string[] userIds)
    {
        ISpecification<App_Role_User> spec =
            Specification<App_Role_User>.Create(p => p.AppID == appId && userIds.Contains(p.UserID));
        Delete(spec);
    }

    /// <summary>
    /// Not scoped by app: this removes the users' links in every app.
    /// </summary>
    public void DelOfUser(string[] userIds)
    {
        ISpecification<App_Role_User> spec = Specification<App_Role_User>.Create(p => userIds.Contains(p.UserID));
        Delete(spec);
    }

    public void DelOfRole(string[] roleIds)
    {
        ISpecification<App_Role_User> spec = Specification<App_Role_User>.Create(p => roleIds.Contains(p.RoleID));
        Delete(spec);
    }
}

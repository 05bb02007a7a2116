/*
 * Deletes and looks up user profile records by the UserId they belong to, rather than by their own
 * ID.
 */
using LiteDB;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess;

public class SysUserInfoAccess : BaseAccess<Sys_UserInfo>
{
    public SysUserInfoAccess(IDBContextAdapter dbContext) : base(dbContext)
    {
    }

    public void DelOfUser(string[] userids)
    {
        // Removes every profile whose UserId appears in the array, in one Delete call.
        ISpecification<Sys_UserInfo> specification = Specification<Sys_UserInfo>.Create(p => userids.Contains(p.UserId));
        Delete(specification);
    }

    public Sys_UserInfo SingleByUserId(string userId)
    {
        return base.Single(Specification<Sys_UserInfo>.Create(u => u.UserId == userId));
    }
}

/*
 * Reads user activity log entries, optionally narrowed by module, table and user id, with the
 * newest AddTime first.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess;

public sealed class SysUserActLogAccess : BaseAccess<Sys_UserActLog>
{
    public SysUserActLogAccess(IDBContextAdapter dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// Each argument that is null or empty adds no clause, so passing all three empty returns the
    /// whole log. Given values must match exactly and are combined with And, so module and userid
    /// together return only that user's entries in that module.
    /// </summary>
    public List<Sys_UserActLog> GetUserActLogs(string module, string table, string userid)
    {
        ISpecification<Sys_UserActLog> specification = Specification<Sys_UserActLog>.Create(p => true);
        if (!string.IsNullOrEmpty(module))
        {
            specification = specification.And(Specification<Sys_UserActLog>.Create(p => p.Module == module));
        }
        if (!string.IsNullOrEmpty(table))
        {
            specification = specification.And(Specification<Sys_UserActLog>.Create(p => p.Table == table));
        }
        if (!string.IsNullOrEmpty(userid))
        {
            specification = specification.And(Specification<Sys_UserActLog>.Create(p => p.UserId == userid));
        }
        return GetAll(specification, o => o.AddTime, SortOrder.Descending);
    }
}

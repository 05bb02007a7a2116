/*
 * Builds role queries by starting from an always-true specification and And-ing one extra
 * condition for each optional argument that was supplied. It then hands the result to BaseAccess
 * for paging, listing or counting. Each method is a single read against the role store, and no
 * state is kept between calls.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess;

public class SysRoleAccess : BaseAccess<Sys_Role>
{
    public SysRoleAccess(IDBContextAdapter dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// A null or empty name and a null status add no filter, so PageRoles(pi, null) pages every
    /// role, oldest AddTime first. When a name is given, it is matched as a substring.
    /// </summary>
    public List<Sys_Role> PageRoles(PageInfo pi, string name, int? status = null)
    {
        ISpecification<Sys_Role> specification = Specification<Sys_Role>.Create(p => true);
        if (!string.IsNullOrEmpty(name))
        {
            specification = specification.And(Specification<Sys_Role>.Create(u => u.Name.Contains(name)));
        }

        if (status.HasValue)
        {
            specification = specification.And(Specification<Sys_Role>.Create(u => u.Status == status.Value));
        }

        return base.GetPage(pi, specification, o => o.AddTime, SortOrder.Ascending);
    }

    public List<Sys_Role> GetWindowRoleList(int? status = null)
    {
        // Only roles with ProvidingWindowService equal to 1 are listed, and status narrows the
        // list further only when it is given.
        ISpecification<Sys_Role> specification = Specification<Sys_Role>.Create(p => p.ProvidingWindowService == 1);
        if (status.HasValue)
        {
            specification = specification.And(Specification<Sys_Role>.Create(u => u.Status == status.Value));
        }

        return GetAll(specification);
    }

    public bool HasRoleOfName(string name)
    {
        // The name must match exactly, and any count above zero means the name is already taken.
        ISpecification<Sys_Role> specification = Specification<Sys_Role>.Create(u => u.Name == name);
        return base.Count(specification) > 0;
    }

    public List<Sys_Role> ListByIds(string[] ids)
    {
        return base.GetAll(Specification<Sys_Role>.Create(u => ids.Contains(u.ID))).ToList();
    }
}

/*
 * Lists work plans, either all matches or a single page, by joining optional project, status,
 * title keyword and date conditions with And onto a base condition that accepts every plan. Both
 * methods order by AddTime descending, and paging goes through the shared _context.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess;

public class OperationPlanAccess : BaseAccess<OperationPlan>
{
    public OperationPlanAccess(IDBContextAdapter context) : base(context)
    {
    }


    /// <summary>
    /// An empty projectId lists plans of all projects, and a null status lists plans of every
    /// status.
    /// </summary>
    public List<OperationPlan> ListOperationPlan(string projectId, int? status)
    {
        ISpecification<OperationPlan>
            specification = Specification<OperationPlan>.Create(p => true);
        if (!string.IsNullOrEmpty(projectId))
        {
            specification = specification.And(Specification<OperationPlan>.Create(p => p.ProjectId == projectId));
        }

        if (status != null)
        {
            specification = specification.And(Specification<OperationPlan>.Create(p => p.Status == status.Value));
        }

        var entities = GetAll(specification, w => w.AddTime, SortOrder.Descending);

        return entities;
    }

    public List<OperationPlan> PageEntities(PageInfo pi, string projectId, string kw, DateTime? begin, DateTime? end,
        int? status)
    {
        ISpecification<OperationPlan>
            specification = Specification<OperationPlan>.Create(p => true);
        if (!string.IsNullOrEmpty(projectId))
        {
            specification = specification.And(Specification<OperationPlan>.Create(p => p.ProjectId == projectId));
        }

        if (!string.IsNullOrEmpty(kw))
        {
            // The keyword is matched untrimmed as a substring of PlanTitle.
            specification = specification.And(Specification<OperationPlan>.Create(p => p.PlanTitle != null && p.PlanTitle.Contains(kw)));
        }

        // The range applies to a different field at each end: Begin must be at or after begin, and
        // End strictly before end, so a plan ending exactly at end is excluded.
        if (begin != null)
        {
            specification = specification.And(Specification<OperationPlan>.Create(p => p.Begin >= begin.Value));
        }

        if (end != null)
        {
            specification = specification.And(Specification<OperationPlan>.Create(p => p.End < end.Value));
        }

        if (status != null)
        {
            specification = specification.And(Specification<OperationPlan>.Create(p => p.Status == status.Value));
        }


        var entities = _context.GetPaged(pi, specification, o => o.AddTime, SortOrder.Descending).ToList();

        return entities;
    }
}

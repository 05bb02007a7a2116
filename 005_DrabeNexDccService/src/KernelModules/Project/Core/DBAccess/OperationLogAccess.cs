/*
 * Queries operation logs through single-record lookups, hour totals and filtered lists. Every
 * method starts from one base condition and narrows it by joining further conditions with And,
 * adding optional ones only when their argument is supplied. It then passes the result either to
 * the inherited query helpers or directly to the shared _context. Lists and single lookups are
 * ordered by AddTime descending, and the sum methods add up either CostHour or PreCostHour over
 * all matches.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess;

public class OperationLogAccess : BaseAccess<OperationLog>
{
    public OperationLogAccess(IDBContextAdapter context) : base(context)
    {
    }

    /// <summary>
    /// Totals PreCostHour, not CostHour, over every log with this PlanId, regardless of Status or
    /// dates.
    /// </summary>
    public double SumOperateHourByPlanId(string planId)
    {
        ISpecification<OperationLog>
            specification = Specification<OperationLog>.Create(p => p.PlanId == planId);
        var ch = GetContext(specification).Sum(w => w.PreCostHour);
        return ch;
    }

    /// <summary>
    /// All five values must match exactly, including Begin to the tick, and the AddTime descending
    /// order is handed to Single along with them.
    /// </summary>
    public OperationLog? SingleOperationLog(string projectId, int operateType, string title, string userId,
        DateTime begin)
    {
        ISpecification<OperationLog>
            specification = Specification<OperationLog>.Create(p =>
                p.UserId == userId && p.OperateType == operateType && p.ProjectId == projectId &&
                p.Title == title && p.Begin == begin
            );
        var log = Single(specification, w => w.AddTime, SortOrder.Descending);
        return log;
    }

    public double SumOperationCostHourTotal(string projectId, string item, DateTime begin, DateTime end,
        string userId = "", int? type = null)
    {
        // Only logs with Status 2 count, and a log must lie wholly inside the range: Begin at or
        // after begin and End at or before end. A log from 09:00 to 11:00 is therefore left out of
        // a 10:00 to 18:00 range even though the two overlap.
        ISpecification<OperationLog>
            specification = Specification<OperationLog>.Create(p =>
                p.Status == 2 && p.ProjectId == projectId && p.Begin >= begin && p.End <= end
            );
        // item, userId and type narrow the total only when given, and the empty-string default for
        // userId sums over all users.
        if (!string.IsNullOrEmpty(item))
        {
            specification = specification.And(Specification<OperationLog>.Create(p =>
                p.Item == item
            ));
        }

        if (!string.IsNullOrEmpty(userId))
        {
            specification = specification.And(Specification<OperationLog>.Create(p =>
                p.UserId == userId
            ));
        }

        if (type != null)
        {
            specification = specification.And(Specification<OperationLog>.Create(p =>
                p.OperateType == type.Value
            ));
        }

        var ch = GetContext(specification).Sum(w => w.CostHour);

        return ch;
    }


    /// <summary>
    /// Uses the same Status 2 and whole-range rule as SumOperationCostHourTotal, but has no item or
    /// type filters and sums PreCostHour instead of CostHour.
    /// </summary>
    public double SumOperationPreCostHourTotal(string projectId, DateTime begin, DateTime end,
        string userId = "")
    {
        ISpecification<OperationLog>
            specification = Specification<OperationLog>.Create(p =>
                p.Status == 2 && p.ProjectId == projectId && p.Begin >= begin && p.End <= end
            );
        if (!string.IsNullOrEmpty(userId))
        {
            specification = specification.And(Specification<OperationLog>.Create(p =>
                p.UserId == userId
            ));
        }

        var ch = GetContext(specification).Sum(w => w.PreCostHour);
        return ch;
    }

    public OperationLog? SingleOperationLogByUserIdAndDate(string userId, string projectId, string item, string planId,
        int operateType, DateTime date)
    {
        // The window is the whole calendar day of date: a date at 14:30 gives begin 00:00 that day
        // and end 23:59:59.999999, one microsecond before the next midnight, so both bounds can be
        // inclusive. Only Begin is tested, so a log that starts that day but runs past midnight
        // still matches.
        DateTime begin = date.Date;
        DateTime end = begin.AddDays(1).AddMicroseconds(-1);
        ISpecification<OperationLog>
            specification = Specification<OperationLog>.Create(p =>
                p.UserId == userId && p.OperateType == operateType && p.Begin >= begin && p.Begin <= end
            );
        // projectId, item and planId each narrow the lookup only when non-empty, while userId and
        // operateType are always required.
        if (!string.IsNullOrEmpty(projectId))
        {
            specification = specification.And(Specification<OperationLog>.Create(p => p.ProjectId == projectId));
        }

        if (!string.IsNullOrEmpty(item))
        {
            specification = specification.And(Specification<OperationLog>.Create(p => p.Item == item));
        }

        if (!string.IsNullOrEmpty(planId))
        {
            specification = specification.And(Specification<OperationLog>.Create(p => p.PlanId == planId));
        }

        var log = Single(specification, w => w.AddTime, SortOrder.Descending);

        return log;
    }

    public List<OperationLog> GetMonthOperationLogList(string[] projectIds, string userId, int type,
        DateTime begin, DateTime end)
    {
        ISpecification<OperationLog>
            specification = Specification<OperationLog>.Create(p => true);
        // Only logs whose ProjectId is one of projectIds qualify, so an empty array yields no
        // logs.
        specification = specification.And(Specification<OperationLog>.Create(p => projectIds.Contains(p.ProjectId)));
        // Both bounds on Begin are inclusive here, unlike PageEntities, whose end bound is
        // exclusive.
        specification = specification.And(Specification<OperationLog>.Create(p => p.Begin >= begin));
        specification = specification.And(Specification<OperationLog>.Create(p => p.Begin <= end));
        specification = specification.And(Specification<OperationLog>.Create(p => p.OperateType == type));
        specification = specification.And(Specification<OperationLog>.Create(p => p.UserId == userId));

        var logs = _context.GetAll(specification, o => o.AddTime, SortOrder.Descending).ToList();
        return logs;
    }

    /// <summary>
    /// Returns logs of every project, user, type and status whose Begin falls within begin to end
    /// inclusive.
    /// </summary>
    public List<OperationLog> GetOperationLogList(DateTime begin, DateTime end)
    {
        ISpecification<OperationLog>
            specification = Specification<OperationLog>.Create(p => true);
        specification = specification.And(Specification<OperationLog>.Create(p => p.Begin >= begin));
        specification = specification.And(Specification<OperationLog>.Create(p => p.Begin <= end));

        var logs = _context.GetAll(specification, o => o.AddTime, SortOrder.Descending).ToList();
        return logs;
    }

    public List<OperationLog> PageEntities(PageInfo pi, string projectId, string planId, DateTime? begin,
        DateTime? end, string kw, int? type, string userid, int? status)
    {
        ISpecification<OperationLog> specification = Specification<OperationLog>.Create(p => true);
        if (!string.IsNullOrEmpty(projectId))
        {
            specification = specification.And(Specification<OperationLog>.Create(p => p.ProjectId == projectId));
        }

        if (!string.IsNullOrEmpty(planId))
        {
            specification = specification.And(Specification<OperationLog>.Create(p => p.PlanId == planId));
        }

        // kw is matched untrimmed as a substring of OperateContent, unlike the trimmed hook
        // setting keyword.
        if (!string.IsNullOrEmpty(kw))
        {
            specification = specification.And(Specification<OperationLog>.Create(p => p.OperateContent != null && p.OperateContent.Contains(kw)));
        }

        if (begin != null)
        {
            specification = specification.And(Specification<OperationLog>.Create(p => p.Begin >= begin));
        }

        if (end != null)
        {
            // end is an exclusive bound on Begin, so passing the next midnight as end covers a
            // whole day without overlap.
            specification = specification.And(Specification<OperationLog>.Create(p => p.Begin < end));
        }

        if (type != null)
        {
            specification = specification.And(Specification<OperationLog>.Create(p => p.OperateType == type));
        }

        if (!string.IsNullOrEmpty(userid))
        {
            specification = specification.And(Specification<OperationLog>.Create(p => p.UserId == userid));
        }

        if (status != null)
        {
            specification = specification.And(Specification<OperationLog>.Create(p => p.Status == status.Value));
        }

        var logs = _context.GetPaged(pi, specification, o => o.AddTime, SortOrder.Descending).ToList();

        return logs;
    }
}

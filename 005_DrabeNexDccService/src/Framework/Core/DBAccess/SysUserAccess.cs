/*
 * Looks up, lists and pages user accounts by starting from a base condition and And-ing one clause
 * for each supplied filter. It then delegates to BaseAccess for Single, GetAll, GetPage or Count.
 * Optional arguments left null or empty add no clause, so they widen a query rather than narrow
 * it. Duplicate checks count the matches and report whether any exist. Staff numbers come from a
 * named counter on the shared context, not from existing user rows.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess;

public class SysUserAccess : BaseAccess<Sys_User>
{
    public SysUserAccess(IDBContextAdapter dbContext) : base(dbContext)
    {
    }
    /// <summary>
    /// Returns the one user whose LoginType is 1, and PageUsersofEnabled uses the same value to
    /// leave such users out.
    /// </summary>
    public Sys_User SingleBySupperAdmin()
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => u.LoginType == 1);
        return base.Single(specification);
    }
    /// <summary>
    /// A single input is tried against LoginName, Email, HandleTel and JobNumber, so a user can be
    /// found by any of them. When status is given, it must also match.
    /// </summary>
    public Sys_User SingleByLoginName(string loginName, int? status)
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u =>
            u.LoginName == loginName || u.Email == loginName || u.HandleTel == loginName | u.JobNumber == loginName);
        if (status.HasValue)
        {
            specification = specification.And(Specification<Sys_User>.Create(u => u.Status == (int?)status));
        }

        return base.Single(specification);
    }


    public Sys_User SingleByNickname(string nickname, int? status = null)
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => u.DisplayName == nickname);
        if (status.HasValue)
        {
            specification = specification.And(Specification<Sys_User>.Create(u => u.Status == (int?)status));
        }

        return base.Single(specification);
    }

    public Sys_User SingleByKey(string key)
    {
        // Uses the same fields as SingleByLoginName plus DisplayName, and applies no status
        // filter.
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u =>
            u.LoginName == key || u.Email == key || u.HandleTel == key | u.JobNumber == key || u.DisplayName == key);
        return base.Single(specification);
    }

    /// <summary>
    /// Both filters are optional, and with neither given every user is returned.
    /// </summary>
    public List<Sys_User> List(int? status = null, int? loginType = null)
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => true);
        if (status.HasValue)
        {
            specification = specification.And(Specification<Sys_User>.Create(u => u.Status == (int?)status));
        }

        if (loginType.HasValue)
        {
            specification = specification.And(Specification<Sys_User>.Create(u => u.LoginType == (int?)loginType));
        }

        return base.GetAll(specification);
    }

    public List<Sys_User> List(string[] ids, int? status = null, int? loginType = null)
    {
        // The id list is always applied here, and status and loginType narrow the result only when
        // they are given.
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => ids.Contains(u.ID));
        if (status.HasValue)
        {
            specification = specification.And(Specification<Sys_User>.Create(u => u.Status == (int?)status));
        }

        if (loginType.HasValue)
        {
            specification = specification.And(Specification<Sys_User>.Create(u => u.LoginType == (int?)loginType));
        }

        return base.GetAll(specification);
    }

    public List<Sys_User> ListByIds(string[] ids, int? loginType = null)
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => ids.Contains(u.ID));
        if (loginType.HasValue)
        {
            specification = specification.And(Specification<Sys_User>.Create(u => u.LoginType == loginType));
        }
        return base.GetAll(specification);
    }

    /// <summary>
    /// The keyword is a substring test across DisplayName, LoginName, JobNumber, Email and
    /// HandleTel. Each id array applies only when it is non-empty, so an empty userIds means no
    /// restriction rather than an empty page. If both arrays are given, a user must be in userIds
    /// and absent from exceptUserIds.
    /// </summary>
    public List<Sys_User> PageUsers(PageInfo pi, int? status, string kw, string[] exceptUserIds = null,
        string[] userIds = null)
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => true);
        if (status.HasValue)
        {
            specification = specification.And(Specification<Sys_User>.Create(u => u.Status == status.Value));
        }

        if (!string.IsNullOrEmpty(kw))
        {
            specification = specification.And(Specification<Sys_User>.Create(u =>
                u.DisplayName != null && u.DisplayName.Contains(kw) || u.LoginName.Contains(kw) || u.JobNumber != null && u.JobNumber.Contains(kw) ||
                u.Email != null && u.Email.Contains(kw) || u.HandleTel != null && u.HandleTel.Contains(kw)));
        }

        if (exceptUserIds is { Length: > 0 })
        {
            specification =
                specification.And(Specification<Sys_User>.Create(u => !exceptUserIds.Contains(u.ID)));
        }

        if (userIds is { Length: > 0 })
        {
            specification = specification.And(Specification<Sys_User>.Create(u => userIds.Contains(u.ID)));
        }

        return base.GetPage(pi, specification);
    }

    public List<Sys_User> PageUsersofEnabled(PageInfo pi, string kw)
    {
        // Leaves out users with Status 2 and users with LoginType 1. The keyword search here does
        // not look at JobNumber.
        ISpecification<Sys_User> specification =
            Specification<Sys_User>.Create(u => true && u.Status != 2 && u.LoginType != 1);
        if (!string.IsNullOrEmpty(kw))
        {
            specification = specification.And(Specification<Sys_User>.Create(u =>
                u.LoginName.Contains(kw) || u.DisplayName != null && u.DisplayName.Contains(kw) || u.Email != null && u.Email.Contains(kw) ||
                u.HandleTel != null && u.HandleTel.Contains(kw)));
        }

        return base.GetPage(pi, specification);
    }

    public bool CheckLoginName(string loginName)
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => u.LoginName == loginName);
        return base.Count(specification) > 0;
    }

    public bool CheckJobNumber(string jobNumber)
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => u.JobNumber == jobNumber);
        return base.Count(specification) > 0;
    }

    public Sys_User GetSingleByLoginName(string loginName)
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => u.LoginName == loginName);
        return Single(specification);
    }

    public Sys_User GetSingleByJobNumber(string jobNumber)
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => u.JobNumber == jobNumber);
        return Single(specification);
    }

    /// <summary>
    /// Passing the id of the user being edited excludes that user, so saving a user with its own
    /// unchanged job number does not count as a duplicate. When id is empty, any match counts.
    /// </summary>
    public bool HasUserOfJobNumber(string jobNumber, string id = "")
    {
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => u.JobNumber == jobNumber);
        if (!string.IsNullOrEmpty(id))
        {
            specification = specification.And(Specification<Sys_User>.Create(u => u.ID != id));
        }

        return base.Count(specification) > 0;
    }

    /// <summary>
    /// 生成工号
    /// </summary>
    public string GenerateJobNumber(int jobNumberInit = 10000)
    {
        string seqName = "JobNumber";
        // Asks the shared context for the next value of the counter named JobNumber, passing
        // jobNumberInit as the starting value and 1 as the step. The value is then returned as
        // text.
        var jobNumber = this._context.GetNextIncrement(seqName, jobNumberInit, 1);
        return jobNumber.ToString();
    }

    public List<Sys_User> GetAppPage(PageInfo pi, string kw, int? status, string[] ids, string[] excuteIds)
    {
        // Only users with LoginType 0 are paged, newest AddTime first. The ids array keeps users
        // and excuteIds drops them, each only when it is non-empty.
        ISpecification<Sys_User> specification = Specification<Sys_User>.Create(u => true && u.LoginType == 0);
        if (ids is { Length: > 0 })
        {
            specification = specification.And(Specification<Sys_User>.Create(u => ids.Contains(u.ID)));
        }

        if (excuteIds is { Length: > 0 })
        {
            specification = specification.And(Specification<Sys_User>.Create(u => !excuteIds.Contains(u.ID)));
        }

        if (!string.IsNullOrEmpty(kw))
        {
            specification = specification.And(Specification<Sys_User>.Create(u =>
                u.LoginName.Contains(kw) || u.DisplayName != null && u.DisplayName.Contains(kw) || u.Email != null && u.Email.Contains(kw) ||
                u.HandleTel != null && u.HandleTel.Contains(kw)));
        }

        if (status != null)
        {
            // A status of 1 selects only status 1, and any other given value selects statuses 0
            // and 2. For example, status 0 and status 2 both yield the same set.
            int[] statusArray = (status == 1) ? new[] { 1 } : new[] { 0, 2 };
            specification = specification.And(Specification<Sys_User>.Create(u => statusArray.Contains(u.Status)));
        }

        return base.GetPage(pi, specification, t => t.AddTime, SortOrder.Descending);
    }

}

/*
 * Builds filter conditions for hook module settings from an optional status and an optional
 * keyword, then passes them to the inherited query helpers, newest AddTime first. Both public
 * methods share the same filter rules and differ only in whether the result is cut to one page.
 */
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess;

public class HookModuleSettingAccess: BaseAccess<HookModuleSetting>
{
    public HookModuleSettingAccess(IDBContextAdapter dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// A null status and a null or empty keyword each leave their condition out, so with neither
    /// given every setting is eligible and only pi limits the result.
    /// </summary>
    public List<HookModuleSetting> PageHookModuleSettingList(PageInfo pi, int? status, string kw)
    {
        ISpecification<HookModuleSetting>
            specification = Specification<HookModuleSetting>.Create((p => true));
        if (status != null)
        {
            specification = specification.And(Specification<HookModuleSetting>.Create(c => c.Status == status.Value));
        }

        if (!string.IsNullOrEmpty(kw))
        {
            // The keyword is trimmed before matching, so " ab " is matched as the substring "ab"
            // of Code.
            kw = kw.Trim();
            specification = specification.And(Specification<HookModuleSetting>.Create(c => c.Code.Contains(kw)));
        }

        var setting = GetPage(pi, specification, o => o.AddTime, SortOrder.Descending);
        return setting;
    }

    public List<HookModuleSetting> GetHookModuleSettingList(int? status, string kw)
    {
        ISpecification<HookModuleSetting>
            specification = Specification<HookModuleSetting>.Create((p => true));
        if (status != null)
        {
            specification = specification.And(Specification<HookModuleSetting>.Create(c => c.Status == status.Value));
        }

        if (!string.IsNullOrEmpty(kw))
        {
            kw = kw.Trim();
            specification = specification.And(Specification<HookModuleSetting>.Create(c => c.Code.Contains(kw)));
        }

        var setting = GetAll( specification, o => o.AddTime, SortOrder.Descending);
        return setting;
    }
}

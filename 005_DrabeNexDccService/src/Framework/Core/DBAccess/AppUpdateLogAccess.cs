/*
 * Looks up an application's version update logs by exact version, lists them by AddTime, and pages
 * them newest first with optional app and version-substring filters.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess;

public class AppUpdateLogAccess : BaseAccess<App_UpdateLog>
{
    public AppUpdateLogAccess(IDBContextAdapter dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// The version is matched exactly, within one app.
    /// </summary>
    public App_UpdateLog SingleByVersion(string appId, string version)
    {
        ISpecification<App_UpdateLog> spec =
            Specification<App_UpdateLog>.Create(p => p.AppId == appId && p.version == version);
        return Single(spec);
    }

    public List<App_UpdateLog> ListByAppId(string appId)
    {
        ISpecification<App_UpdateLog> spec = Specification<App_UpdateLog>.Create(m => m.AppId == appId);
        return GetAll(spec, o => o.AddTime).ToList();
    }

    public List<App_UpdateLog> PageAppUpdateLogs(PageInfo pi, string appid, string kw)
    {
        // Starts from a match-all specification so both later filters stay optional; with no appid
        // the page covers logs of every app.
        ISpecification<App_UpdateLog> spec = Specification<App_UpdateLog>.Create(p => true);
        if (!string.IsNullOrEmpty(appid))
        {
            spec = spec.And(Specification<App_UpdateLog>.Create(p => p.AppId == appid));
        }

        // Only a null or empty keyword skips this filter; a whitespace keyword still filters by
        // Contains.
        if (!string.IsNullOrEmpty(kw))
        {
            spec = spec.And(Specification<App_UpdateLog>.Create(p => p.version.Contains(kw)));
        }

        return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
    }
}

/*
 * Creates codes for an application's roles and queries those roles. GenerateCode builds a code
 * from a per-app counter kept in the context. The other methods filter roles by app, status, IDs
 * or code and return them newest AddTime first.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess;

public class AppRoleAccess : BaseAccess<App_Role>
{
    public AppRoleAccess(IDBContextAdapter dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// The result is appId + "_Role" + a yyMM stamp from local time + the counter padded to four
    /// digits. For appId A1 and counter 7, the code ends in _Role, the stamp and 0007; a counter of
    /// 12345 is used unpadded. The counter key appId + "_RoleCode" holds no month, so the month
    /// stamp does not change which counter is used.
    /// </summary>
    public string GenerateCode(string appId)
    {
        var boxNumberNext = _context.GetNextIncrement(appId + "_RoleCode");
        var boxNumberNextStr = boxNumberNext > 9999
            ? boxNumberNext.ToString()
            : boxNumberNext.ToString().PadLeft(4, '0');
        return appId + "_Role" + DateTime.Now.ToString("yyMM") + boxNumberNextStr;
    }

    public List<App_Role> GetAppPage(PageInfo pi, string appId, string kw)
    {
        ISpecification<App_Role> spec = Specification<App_Role>.Create(t => t.AppID == appId);

        if (!String.IsNullOrWhiteSpace(kw))
        {
            spec = spec.And(Specification<App_Role>.Create(t => t.Name.Contains(kw)));
        }

        return GetPage(pi, spec, t => t.AddTime, SortOrder.Descending);
    }

    public List<App_Role> GetListByAppId(string appId, int? status = null)
    {
        ISpecification<App_Role> spec = Specification<App_Role>.Create(t => t.AppID == appId);

        // When status is null, roles of every status are returned.
        if (status.HasValue)
        {
            spec = spec.And(Specification<App_Role>.Create(t => t.Status == status));
        }

        return GetAll(spec, t => t.AddTime, SortOrder.Descending);
    }

    public List<App_Role> GetListByAppId(string appId, string[] roleIds, int? status = null)
    {
        ISpecification<App_Role> spec = Specification<App_Role>.Create(t => t.AppID == appId);
        // A null or empty roleIds adds no ID filter, so the call returns all roles of the app
        // rather than none.
        if (roleIds != null && roleIds.Length > 0)
        {
            spec = spec.And(Specification<App_Role>.Create(t => roleIds.Contains(t.ID)));
        }

        if (status.HasValue)
        {
            spec = spec.And(Specification<App_Role>.Create(t => t.Status == status));
        }

        return GetAll(spec, t => t.AddTime, SortOrder.Descending);
    }

    public List<App_Role> GetListById(string[] ids)
    {
        ISpecification<App_Role> spec = Specification<App_Role>.Create(t => ids.Contains(t.ID));
        return GetAll(spec, t => t.AddTime, SortOrder.Descending);
    }

    public App_Role GetSingleByCode(string appId, string code)
    {
        ISpecification<App_Role> spec = Specification<App_Role>.Create(t => t.Code == code && t.AppID == appId);
        return Single(spec);
    }
}

/*
 * Reads, counts and deletes menu records, always scoped by app ID except for the child check and
 * the ID lookup. Each method builds a specification, adds optional filters with And, and passes it
 * to the inherited Count, Single, GetAll, GetPage or Delete; lists and pages come back ordered by
 * MenuOrder. An empty parent ID marks a root menu, and the methods treat it differently: List
 * keeps only roots, PageMenus applies no parent filter, and PageMenusByRoot always keeps only
 * roots.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess;

public class AppMenuAccess : BaseAccess<App_Menu>
{
    public AppMenuAccess(Connector.DBLite.Adapters.IDBContextAdapter context) : base(context)
    {
    }

    /// <summary>
    /// True when the app already has a menu with exactly this name; the match is exact, unlike the
    /// Contains used by the list filters.
    /// </summary>
    public bool HasMenuOfName(string appId, string menuName)
    {
        ISpecification<App_Menu> spec = Specification<App_Menu>.Create(o => o.AppId == appId && o.MenuName == menuName);
        return Count(spec) > 0;
    }

    public App_Menu SingleByMenuName(string appId, string menuName)
    {
        ISpecification<App_Menu> spec = Specification<App_Menu>.Create(o => o.AppId == appId && o.MenuName == menuName);
        return Single(spec);
    }

    /// <summary>
    /// Not scoped by app: any menu in any app whose MenuParentId equals id counts as a child.
    /// </summary>
    public bool HasMenuOfChild(String id)
    {
        ISpecification<App_Menu> spec = Specification<App_Menu>.Create(m => m.MenuParentId == id);
        return (Count(spec) > 0);
    }

    public List<App_Menu> List(string appId, string parentID, string name)
    {
        ISpecification<App_Menu> spec = Specification<App_Menu>.Create(m => m.AppId == appId);
        //由于LiteDB的数据值，不反序列出的情况下，对于null也表示空，所以查询需要分为这两种情况进行判断
        if (!String.IsNullOrWhiteSpace(parentID))
        {
            spec = spec.And(Specification<App_Menu>.Create(m => m.MenuParentId == parentID));
        }
        else
        {
            // With no parent given, only root menus are listed, never every menu of the app.
            spec = spec.And(Specification<App_Menu>.Create(m => m.MenuParentId == "" || m.MenuParentId == null));
        }
        if (!String.IsNullOrWhiteSpace(name))
        {
            spec = spec.And(Specification<App_Menu>.Create(m => m.MenuName.Contains(name)));
        }
        return GetAll(spec, o => o.MenuOrder).ToList();
    }

    /// <summary>
    /// Hides the inherited List member with the same parameter and returns every menu of the app,
    /// whatever its parent or visibility.
    /// </summary>
    public new List<App_Menu> List(string appId)
    {
        ISpecification<App_Menu> spec = Specification<App_Menu>.Create(m => m.AppId == appId);
        return GetAll(spec, o => o.MenuOrder).ToList();
    }

    public void DeleteByAppId(string appId)
    {
        ISpecification<App_Menu> spec = Specification<App_Menu>.Create(m => m.AppId == appId);
        Delete(spec);
    }

    public List<App_Menu> List(string appId, int isVisible)
    {
        ISpecification<App_Menu> spec = Specification<App_Menu>.Create(m => m.AppId == appId);
        // Zero or a negative value means no visibility filter; any positive value must equal
        // IsVisible exactly.
        if (isVisible > 0)
        {
            spec = spec.And(Specification<App_Menu>.Create(m => m.IsVisible == isVisible));
        }
        return GetAll(spec, o => o.MenuOrder).ToList();
    }

    public List<App_Menu> PageMenus(PageInfo pi, string appId, string parentID, string name)
    {
        ISpecification<App_Menu> spec = Specification<App_Menu>.Create(m => m.AppId == appId);
        // Unlike List, an empty parent ID adds no parent condition here, so the page spans menus
        // at every level.
        if (!String.IsNullOrWhiteSpace(parentID))
        {
            spec = spec.And(Specification<App_Menu>.Create(m => m.MenuParentId == parentID));
        }
        if (!String.IsNullOrWhiteSpace(name))
        {
            spec = spec.And(Specification<App_Menu>.Create(m => m.MenuName.Contains(name)));
        }

        return GetPage(pi, spec, o => o.MenuOrder).ToList();
    }

    public List<App_Menu> PageMenusByRoot(PageInfo pi, string appId, string name)
    {
        ISpecification<App_Menu> spec = Specification<App_Menu>.Create(m => m.AppId == appId && (m.MenuParentId == null || m.MenuParentId == ""));
        if (!String.IsNullOrWhiteSpace(name))
        {
            spec = spec.And(Specification<App_Menu>.Create(m => m.MenuName.Contains(name)));
        }

        return GetPage(pi, spec, o => o.MenuOrder).ToList();
    }

    public List<App_Menu> ListByIds(string[] ids)
    {
        // An empty array matches nothing, and the result is not limited to one app.
        ISpecification<App_Menu> spec = Specification<App_Menu>.Create(m => ids.Contains(m.ID));
        return GetAll(spec, o => o.MenuOrder);
    }
}

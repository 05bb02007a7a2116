/*
 * Queries navigation menu rows through BaseAccess, and every list is sorted by MenuOrder
 * ascending. Filters come from optional parent and name arguments, added with And only when the
 * argument is not null, empty or whitespace. Existence checks use Count instead of loading rows,
 * and the paged methods pass a PageInfo to GetPage. Root menus are those whose MenuParentId is
 * null or empty.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class SysMenuAccess : BaseAccess<Sys_Menu>
    {
        public SysMenuAccess(IDBContextAdapter dbContext) : base(dbContext)
        { }

        /// <summary>
        /// 按相对地址查询菜单列表
        /// </summary>
        /// <param name="urlKey"></param>
        /// <returns></returns>
        public List<Sys_Menu> ListByUrlKey(string urlKey)
        {
            // Substring match on MenuUrl, so a key of "user" lists both "/user/list" and
            // "/admin/user".
            var specification = Specification<Sys_Menu>.Create(m => m.MenuUrl.Contains(urlKey));
            return this.GetAll(specification, o => o.MenuOrder, SortOrder.Ascending).ToList();
        }

        /// <summary>
        /// 根据菜单名查询菜单
        /// </summary>
        /// <param name="menuName"></param>
        /// <returns></returns>
        public Sys_Menu SingleByMenuName(string menuName)
        {
            var specification = Specification<Sys_Menu>.Create(o => o.MenuName == menuName);
            // Exact match on MenuName.
            return this.Single(specification);
        }

        /// <summary>
        /// 根据菜单名查询是否存在
        /// </summary>
        /// <param name="menuName"></param>
        /// <returns></returns>
        public bool HasMenuName(string menuName)
        {
            var specification = Specification<Sys_Menu>.Create(o => o.MenuName == menuName);
            // Count on the specification answers the existence question without the rows being
            // returned.
            return this.Count(specification) > 0;
        }

        /// <summary>
        /// 按父级和名称查询菜单列表
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<Sys_Menu> List(string parentID, string name)
        {
            var specification = Specification<Sys_Menu>.Create(m => true);
            // The check uses IsNullOrWhiteSpace, so "  " counts as no parent filter and menus at
            // every level are listed.
            if (!string.IsNullOrWhiteSpace(parentID))
            {
                specification = specification.And(Specification<Sys_Menu>.Create(m => m.MenuParentId == parentID));
            }
            if (!string.IsNullOrWhiteSpace(name))
            {
                // The name is matched as a substring of either MenuName or MenuTitle.
                specification = specification.And(Specification<Sys_Menu>.Create(m => m.MenuName.Contains(name) || m.MenuTitle.Contains(name)));
            }

            return this.GetAll(specification, o => o.MenuOrder, SortOrder.Ascending).ToList();
        }

        /// <summary>
        /// 按显示顺序升序查询菜单列表
        /// </summary>
        /// <returns></returns>
        public List<Sys_Menu> GetMenuAscendingList()
        {
            var specification = Specification<Sys_Menu>.Create(m => true);
            // The always-true predicate returns every menu as one flat list in MenuOrder
            // ascending, with no parent grouping.
            return this.GetAll(specification, o => o.MenuOrder, SortOrder.Ascending).ToList();
        }

        /// <summary>
        /// 按父级查询是否存在子菜单
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public bool HasChildMenu(string parentId)
        {
            // parentId is compared exactly, so only rows carrying that id as their MenuParentId
            // count as children.
            var specification = Specification<Sys_Menu>.Create(m => m.MenuParentId == parentId);
            return this.Count(specification) > 0;
        }

        /// <summary>
        /// 按父级和名称分页查询菜单列表
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="parentID"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<Sys_Menu> PageMenus(PageInfo pi, string parentID, string name)
        {
            var specification = Specification<Sys_Menu>.Create(m => true);
            if (!string.IsNullOrWhiteSpace(parentID))
            {
                specification = specification.And(Specification<Sys_Menu>.Create(m => m.MenuParentId == parentID));
            }
            if (!string.IsNullOrWhiteSpace(name))
            {
                // Only MenuName is searched here, so a term found only in MenuTitle appears in
                // List but not in this page.
                specification = specification.And(Specification<Sys_Menu>.Create(m => m.MenuName.Contains(name)));
            }
            return this.GetPage(pi, specification, o => o.MenuOrder, SortOrder.Ascending).ToList();
        }

        /// <summary>
        /// 按父级和名称分页查询菜单列表
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<Sys_Menu> PageRootMenus(PageInfo pi, string name)
        {
            // Treats both a null and an empty MenuParentId as top level, so root menus stored
            // either way are paged together.
            var specification = Specification<Sys_Menu>.Create(m => m.MenuParentId == null || m.MenuParentId == "");
            if (!string.IsNullOrWhiteSpace(name))
            {
                // The optional name filter narrows the roots by a substring of MenuName only.
                specification = specification.And(Specification<Sys_Menu>.Create(m => m.MenuName.Contains(name)));
            }
            return this.GetPage(pi, specification, o => o.MenuOrder, SortOrder.Ascending).ToList();
        }
    }
}

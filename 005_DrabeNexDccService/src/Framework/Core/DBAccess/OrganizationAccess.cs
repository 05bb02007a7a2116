/*
 * Queries the organization tree stored as flat records linked by ParentId. It fetches
 * organizations by ID, name or OrganNO, finds parents and one level of children, checks for
 * duplicate names among siblings, and pages or counts organizations by keyword and status. Each
 * method builds a specification and hands it to the inherited GetAll, GetPage, Single or Count.
 * GetPageOrganList and GetOrganList sort by OrganOrder, while PageOrgnaList sorts by OrganNO.
 * PageOrgnaList and GetOrganCount build identical filters so that a count matches the pages it
 * describes.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class OrganizationAccess : BaseAccess<SSO_Organization>
    {
        public OrganizationAccess(IDBContextAdapter context) : base(context) { }
        /// <summary>
        /// Counts every organization by passing an always-true specification to the inherited
        /// Count(spec) overload.
        /// </summary>
        private int Count()
        {
            var spec = Specification<SSO_Organization>.Create(o => true);
            return Count(spec);
        }

        /// <summary>
        /// 根据id数组检索组织结构
        /// </summary>
        public List<SSO_Organization> GetOrganListByIds(string[] ids)
        {
            // Matches organizations whose ID is in ids and orders them by OrganOrder ascending,
            // not by the order of ids.
            return GetAll(Specification<SSO_Organization>.Create(o => ids.Contains(o.ID)), o => o.OrganOrder, SortOrder.Ascending, "");
        }

        /// <summary>
        /// 判断是否同时同级的情况下是否重名
        /// </summary>
        /// <param name="organname">组织机构名称</param>
        public bool HasOrganOfNameAndParent(string organname, string parentId)
        {
            // Name equality is exact, so "Sales" and "sales" count as different names.
            ISpecification<SSO_Organization> spec = Specification<SSO_Organization>.Create(u => u.Name == organname);
            if (!string.IsNullOrWhiteSpace(parentId))
            {
                spec = spec.And(Specification<SSO_Organization>.Create(m => m.ParentId == parentId));
            }
            else
            {
                // A blank or whitespace parentId means a root-level check, where stored ParentId
                // may be either empty or null. For example, ("Sales", null) looks only among
                // roots, while ("Sales", "p1") looks only under p1.
                spec = spec.And(Specification<SSO_Organization>.Create(m => m.ParentId == "" || m.ParentId == null));
            }

            return Count(spec) > 0;
        }

        /// <summary>
        /// 判断是否存在以prntId为参数的子机构
        /// </summary>
        public bool HasChildOrganOfId(string parentId)
        {
            // Compares ParentId directly with the argument, so unlike HasOrganOfNameAndParent it
            // does not treat empty and null as the same root.
            ISpecification<SSO_Organization> spec = Specification<SSO_Organization>.Create(u => u.ParentId == parentId);
            return Count(spec) > 0;
        }
        /// <summary>
        /// 根据机构名称获取机构
        /// </summary>
        /// <param name="organname">组织机构名称</param>
        /// <param name="status">机构状态(为NULL所有)</param>
        public SSO_Organization SingleOrganByName(string organname, int? status = null)
        {
            ISpecification<SSO_Organization> spec = Specification<SSO_Organization>.Create(u => u.Name == organname);
            // With a null status the organization is matched by name alone, whatever its status.
            if (status != null)
            {
                spec = spec.And(Specification<SSO_Organization>.Create(u => u.Status == status.Value));
            }

            return Single(spec);
        }

        /// <summary>
        /// 根据机构NO，查询机构
        /// </summary>
        public SSO_Organization SingleOrganByOrganNO(string organNO)
        {
            ISpecification<SSO_Organization> spec = Specification<SSO_Organization>.Create(p => p.OrganNO == organNO);

            return Single(spec);
        }

        /// <summary>
        /// 获取某机构的父机构
        /// </summary>
        /// <param name="organId">当前机构</param>
        public SSO_Organization SingleParentOfOrganize(string organId)
        {
            // Takes two lookups: first the organization itself, then its ParentId. The method
            // returns null when the organization is missing or has an empty ParentId.
            SSO_Organization sort = Single(organId);
            if (sort != null && !string.IsNullOrEmpty(sort.ParentId))
            {
                return Single(sort.ParentId);
            }

            return null;
        }
        /// <summary>
        /// 获取当前组织下的子组织，不现输入组织ID的时候为根
        /// </summary>
        public List<SSO_Organization> GetChildOrgansOfId(string id)
        {
            // Returns only direct children. The id is used as-is in the equality, so root children
            // are found only when their stored ParentId equals the value passed in.
            ISpecification<SSO_Organization> spec = Specification<SSO_Organization>.Create(o => o.ParentId == id);
            return GetAll(spec, o => o.OrganOrder, SortOrder.Ascending, "");
        }

        /// <summary>
        /// 获取这些id的子组织
        /// </summary>
        public List<SSO_Organization> GetChildOrgansOfIds(string[] ids)
        {
            // Returns the direct children of any of the given ids in one query, merged and ordered
            // by OrganOrder; grandchildren are not included.
            ISpecification<SSO_Organization> spec = Specification<SSO_Organization>.Create(o => ids.Contains(o.ParentId));
            return GetAll(spec, o => o.OrganOrder, SortOrder.Ascending, "");
        }

        public List<SSO_Organization> GetOrganList()
        {
            ISpecification<SSO_Organization> spec = Specification<SSO_Organization>.Create(o => true);
            return GetAll(spec, o => o.OrganOrder, SortOrder.Ascending, "");
        }

        /// <summary>
        /// 获取分页列表(排序：组织编号)
        /// </summary>
        public List<SSO_Organization> GetPageOrganList(PageInfo pi, string kw)
        {
            ISpecification<SSO_Organization> spec = Specification<SSO_Organization>.Create(o => true);

            if (!string.IsNullOrEmpty(kw))
            {
                // The keyword may appear in Name, Desc or OrganNO; any one of them matching is
                // enough.
                spec = spec.And(Specification<SSO_Organization>.Create(u => u.Name.Contains(kw) || u.Desc.Contains(kw) || u.OrganNO.Contains(kw)));
            }

            return GetPage(pi, spec, o => o.OrganOrder, SortOrder.Ascending, "");
        }

        public List<SSO_Organization> GetOrgansByIds(string[] ids)
        {
            // Same filter and OrganOrder sort as GetOrganListByIds.
            return GetAll(Specification<SSO_Organization>.Create(o => ids.Contains(o.ID)), o => o.OrganOrder, SortOrder.Ascending, "").ToList();
        }

        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="pi">分页参数</param>
        /// <param name="name">机构名称或机构编码</param>
        /// <param name="status">机构状态(为NULL所有)</param>
        /// <returns>返回机构分页列表</returns>
        public List<SSO_Organization> PageOrgnaList(PageInfo pi, string name, int? status = null)
        {
            ISpecification<SSO_Organization> spec = Specification<SSO_Organization>.Create(p => true);
            if (!string.IsNullOrEmpty(name))
            {
                // The Or wraps the spec built so far, so the name filter becomes (true And Name
                // contains) Or OrganNO contains.
                spec = spec.And(Specification<SSO_Organization>.Create(u => u.Name.Contains(name)));
                spec = spec.Or(Specification<SSO_Organization>.Create(u => u.OrganNO.Contains(name)));
            }
            if (status.HasValue)
            {
                // The status And wraps the whole Or. For example, name "01" with status 1 returns
                // only status-1 organizations whose Name or OrganNO contains "01".
                spec = spec.And(Specification<SSO_Organization>.Create(u => u.Status == status));
            }

            // Unlike GetPageOrganList, pages here are ordered by OrganNO.
            return GetPage(pi, spec, o => o.OrganNO, SortOrder.Ascending, "");
        }

        /// <summary>
        /// 获取机构总数
        /// </summary>
        /// <param name="name">机构名称或编码</param>
        /// <param name="status">机构状态(为NULL全部)</param>
        /// <returns>返回机构总数</returns>
        public int GetOrganCount(string name, int? status = null)
        {
            // Builds the same specification as PageOrgnaList, so the total lines up with its
            // pages; a change to either filter must be copied to the other.
            ISpecification<SSO_Organization> spec = Specification<SSO_Organization>.Create(p => true);
            if (!string.IsNullOrEmpty(name))
            {
                spec = spec.And(Specification<SSO_Organization>.Create(u => u.Name.Contains(name)));
                spec = spec.Or(Specification<SSO_Organization>.Create(u => u.OrganNO.Contains(name)));
            }
            if (status.HasValue)
            {
                spec = spec.And(Specification<SSO_Organization>.Create(u => u.Status == status));
            }

            return Count(spec);
        }
    }
}

/*
 * Queries and deletes user-to-organization link rows through the BaseAccess helpers. Each public
 * method builds a Specification predicate and hands it to GetAll, Single or Delete. Optional
 * arguments start from an always-true or base predicate and are narrowed one at a time with And,
 * so a skipped argument adds no filter. The delete methods share that pattern, so leaving every
 * argument empty yields an unfiltered delete. No state is kept beyond the context passed to the
 * base constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class OrganizeUserAccess : BaseAccess<SSO_OrganizationUser>
    {
        public OrganizeUserAccess(IDBContextAdapter context)
            : base(context)
        {
        }

        /// <summary>
        /// 根据用户ID获取所属机构列表
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public List<SSO_OrganizationUser> GetOrganUserListByUser(string userid)
        {
            // Matches UserId by exact equality, so a user linked to three organizations yields
            // three link rows.
            var specification = Specification<SSO_OrganizationUser>.Create(o => o.UserId == userid);
            var list = base.GetAll(specification);
            return list;
        }

        /// <summary>
        /// 根据机构id获取所属用户列表
        /// </summary>
        /// <param name="organid"></param>
        /// <returns></returns>
        public List<SSO_OrganizationUser> GetUserListOfOrgan(string organid)
        {
            var specification = Specification<SSO_OrganizationUser>.Create(p => p.OrganId == organid);
            return base.GetAll(specification).ToList();
        }

        /// <summary>
        /// 根据用户ID获取所有所属机构列表
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public List<SSO_OrganizationUser> GetOrganListOfUser(string userid)
        {
            // The argument is a comma-separated id list: "u1,u2" becomes ["u1","u2"]. Parts are
            // not trimmed, so "u1, u2" looks for " u2". A null argument throws here before any
            // query runs.
            string[] userIds = userid.Split(',');
            var specification = Specification<SSO_OrganizationUser>.Create(o => userIds.Contains(o.UserId));
            return base.GetAll(specification).ToList();
        }

        /// <summary>
        /// 是否存在用户的上级机构
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="organid"></param>
        /// <returns></returns>
        public bool HasOrganOfUser(string userid, string organid = null)
        {
            var specification = Specification<SSO_OrganizationUser>.Create(o => o.UserId == userid);
            // A null or empty organid drops the organization filter, so the check becomes whether
            // the user is linked to any organization at all.
            if (!string.IsNullOrEmpty(organid))
            {
                specification = specification.And(Specification<SSO_OrganizationUser>.Create(o => o.OrganId == organid));
            }
            // GetAll returns the full list of matches, so every matching link is loaded just to
            // test whether there is at least one.
            return (base.GetAll(specification).Count() > 0);
        }

        /// <summary>
        /// 获取唯一记录
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="organid"></param>
        /// <returns></returns>
        public SSO_OrganizationUser SingleOrganUser(string userid, string organid)
        {
            // Both ids must match, so the pair identifies one specific link row.
            var specification = Specification<SSO_OrganizationUser>.Create(p => p.UserId == userid && p.OrganId == organid);
            return base.Single(specification);
        }

        /// <summary>
        /// 获取用户的默认上级机构
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public SSO_OrganizationUser SingleDefaultOrganOfUser(string userid)
        {
            // Only the link flagged IsPrimary == 1 counts as the user's default organization.
            var specification = Specification<SSO_OrganizationUser>.Create(p => p.UserId == userid && p.IsPrimary == 1);
            return base.Single(specification);
        }

        /// <summary>
        /// 根据机构ID删除所属用户
        /// </summary>
        /// <param name="organId">为空则全部</param>
        /// <param name="userIds">为空则全部</param>
        public void DelUsersOfOrgan(string organId, string[] userIds = null)
        {
            // Starts from an always-true predicate so each optional filter can be added with And.
            // If organId is empty and userIds is null, nothing is added and Delete receives a
            // match-all specification.
            var specification = Specification<SSO_OrganizationUser>.Create(p => true);
            if (!string.IsNullOrEmpty(organId))
            {
                specification = specification.And(Specification<SSO_OrganizationUser>.Create(p => p.OrganId == organId));
            }
            // Only null skips this filter. An empty array is kept, and because Contains on it is
            // never true, no row is deleted.
            if (userIds != null)
            {
                specification = specification.And(Specification<SSO_OrganizationUser>.Create(p => userIds.Contains(p.UserId)));
            }
            base.Delete(specification);
        }

        /// <summary>
        /// 根据用户ID删除所属机构
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="organIds"></param>
        public void DelOrganOfUser(string userId, string[] organIds = null)
        {
            // Has the same shape as DelUsersOfOrgan with the roles swapped. An empty userId with
            // null organIds leaves the match-all predicate, while an empty organIds array matches
            // nothing.
            var specification = Specification<SSO_OrganizationUser>.Create(p => true);
            if (!string.IsNullOrEmpty(userId))
            {
                specification = specification.And(Specification<SSO_OrganizationUser>.Create(p => p.UserId == userId));
            }
            if (organIds != null)
            {
                specification = specification.And(Specification<SSO_OrganizationUser>.Create(p => organIds.Contains(p.OrganId)));
            }
            base.Delete(specification);
        }

        /// <summary>
        /// 批量从用户删除机构
        /// </summary>
        /// <param name="userIds"></param>
        /// <param name="organIds"></param>
        public void DelMultipleOrganOfUser(string[] userIds, string[] organIds)
        {
            // Both filters are arrays, so every link whose user is in userIds and whose
            // organization is in organIds is deleted. For example, two users and three
            // organizations remove up to six links. A null array leaves that side unfiltered.
            var specification = Specification<SSO_OrganizationUser>.Create(p => true);
            if (userIds != null)
            {
                specification = specification.And(Specification<SSO_OrganizationUser>.Create(p => userIds.Contains(p.UserId)));
            }
            if (organIds != null)
            {
                specification = specification.And(Specification<SSO_OrganizationUser>.Create(p => organIds.Contains(p.OrganId)));
            }
            base.Delete(specification);
        }
    }
}

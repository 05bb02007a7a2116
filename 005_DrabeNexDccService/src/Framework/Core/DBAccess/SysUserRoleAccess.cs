/*
 * Reads and removes the links between users and roles. Every method builds a specification on
 * UserId, RoleId or both and hands it to the base class's GetAll, Single or Delete. The deletes by
 * role or by user narrow to a given set on the other side only when that array is non-null, so
 * null widens the delete to every link of that role or user.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    /// <summary>
    /// 系统_用户角色
    /// </summary>
    public class SysUserRoleAccess: BaseAccess<Sys_UserRole>
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dbContext"></param>
        public SysUserRoleAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// 根据用户ID列表查找列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<Sys_UserRole> ListOfUserId(string userId)
        {
            // The argument is a comma-separated id list, so "a,b" gives {"a","b"}. Split keeps
            // empty and space-padded pieces as they are, so "a, b" looks for " b". A null userId
            // throws here, before any query runs.
            var userIds = userId.Split(',').ToArray();
            var spec = Specification<Sys_UserRole>.Create(pi => userIds.Contains(pi.UserId));
            return GetAll(spec).ToList();
        }


        /// <summary>
        /// 删除用户的角色
        /// </summary>
        /// <param name="roleId">角色ID</param>
        /// <param name="userIds">Null则全部</param>
        public void DelOfRole(string roleId, string[] userIds = null)
        {
            var spec = Specification<Sys_UserRole>.Create(p => p.RoleId == roleId);
            // Only null means all users. An empty array still adds the Contains filter, which then
            // matches no record, so nothing is deleted.
            if (userIds != null)
            {
                spec = spec.And(Specification<Sys_UserRole>.Create(p => userIds.Contains(p.UserId)));
            }
            Delete(spec);
        }


        /// <summary>
        /// 根据确定的角色获取对应的用户与角色的关联实体
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public List<Sys_UserRole> ListOfRoleId(string roleId)
        {
            var spec = Specification<Sys_UserRole>.Create(p => p.RoleId == roleId);
            return GetAll(spec).ToList();
        }

        /// <summary>
        /// 删除用户的角色
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="roleIds"></param>
        public void DelOfUser(string userid, string[] roleIds)
        {
            var spec = Specification<Sys_UserRole>.Create(p => p.UserId == userid);
            // Same rule as DelOfRole: null roleIds removes all of this user's role links, while an
            // empty array removes none.
            if (roleIds != null)
            {
                spec = spec.And(Specification<Sys_UserRole>.Create(p => roleIds.Contains(p.RoleId)));
            }
            Delete(spec);
        }


        /// <summary>
        /// 根据用户ID列表删除
        /// </summary>
        /// <param name="userids"></param>
        public void DelOfUser(string[] userids)
        {
            // Removes every role link of each listed user, across all roles at once.
            var spec = Specification<Sys_UserRole>.Create(p => userids.Contains(p.UserId));
            Delete(spec);
        }


        /// <summary>
        /// 根据用户ID和角色ID查找用户角色
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="roleid"></param>
        /// <returns></returns>
        public Sys_UserRole SingleByUserIdAndRoleId(string userid,string roleid)
        {
            // Both ids must match. How a missing or repeated pair is reported is left to the base
            // Single.
            var spec = Specification<Sys_UserRole>.Create(p => p.RoleId==roleid && p.UserId == userid);
            return Single(spec);
        }

    }
}

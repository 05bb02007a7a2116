/*
 * Looks up the links between users and their outside sign-in accounts, filtered by user id,
 * account type and open id. Each method builds a specification and returns all matches through the
 * base class's GetAll, or one record through its Single.
 */
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    /// <summary>
    /// 用户三方关系
    /// </summary>
    public class SysUserThirdPartyAccess : BaseAccess<Sys_User_ThirdParty>
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dbContext"></param>
        public SysUserThirdPartyAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// 获取用户的所有三方平台账号
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<Sys_User_ThirdParty> GetAllByUserId(string userId)
        {
            var spec = Specification<Sys_User_ThirdParty>.Create(a => a.UserId == userId);
            return GetAll(spec);
        }

        /// <summary>
        /// 获取用户的所有三方平台账号
        /// </summary> 
        /// <returns></returns>
        public List<Sys_User_ThirdParty> GetAllByUserId(string[] userIds, string thirdpartyType)
        {
            // The type filter is optional: a null or empty thirdpartyType returns links of every
            // type for the listed users.
            var spec = Specification<Sys_User_ThirdParty>.Create(a => userIds.Contains(a.UserId));    
            if (!string.IsNullOrEmpty(thirdpartyType))
            {
                spec = spec.And(Specification<Sys_User_ThirdParty>.Create(a => a.ThirdpartyType == thirdpartyType));
            }
            return GetAll(spec);
        }


        /// <summary>
        /// 根据UserId、TypeCode和OpenID获取用户三方信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="thirdpartyType"></param>
        /// <param name="openId"></param>
        /// <returns></returns>
        public Sys_User_ThirdParty Single(string userId, string thirdpartyType, string openId)
        {
            // Type is always matched, even when it is null or empty. Open id and user id are each
            // added only when given, so a call with just a type and an open id finds the link
            // whichever user holds it.
            var spec = Specification<Sys_User_ThirdParty>.Create(s => s.ThirdpartyType == thirdpartyType);   
            if (!string.IsNullOrEmpty(openId))
            {
                spec = spec.And(Specification<Sys_User_ThirdParty>.Create(a => a.OpenID == openId));
            }
            if (!string.IsNullOrEmpty(userId))
            {
               spec=spec.And(Specification<Sys_User_ThirdParty>.Create(a => a.UserId == userId));
            }
            // This call resolves to the base Single that takes a specification, not back to this
            // three-argument overload.
            return Single(spec);
        }

    }
}

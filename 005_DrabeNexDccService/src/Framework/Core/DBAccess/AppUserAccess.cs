/*
 * Queries and deletes App_User records, which link a UserID to an AppID, through the
 * BaseAccess<App_User> base class. Every method builds a Specification<App_User> predicate and
 * hands it to an inherited GetAll, Single or Delete call. The class keeps no state of its own
 * beyond the context it passes to the base constructor. Most list lookups ask for the newest
 * AddTime first, while the combined user-and-app lookup asks for no order.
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
    public class AppUserAccess: BaseAccess<App_User>
    {
        public AppUserAccess(IDBContextAdapter dbContext) : base(dbContext) { }

        /// <summary>
        /// 根据appId 获取记录
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        public List<App_User> GetListByAppId(string appId)
        {
            var spec = Specification<App_User>.Create(t => t.AppID == appId);
            return GetAll(spec, t => t.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 根据appId 获取记录
        /// </summary>
        /// <param name="appIds"></param>
        /// <returns></returns>
        public List<App_User> GetListByAppId(string[] appIds)
        {
            // An empty appIds array matches no record, so the result is then empty; the same holds
            // for the other array overloads below.
            var spec = Specification<App_User>.Create(t => appIds.Contains(t.AppID));
            return GetAll(spec, t => t.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 根据userId 获取记录
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<App_User> GetListByUserId(string userId)
        {
            var spec = Specification<App_User>.Create(t => t.UserID == userId);
            return GetAll(spec, t => t.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 根据userId 获取记录
        /// </summary>
        /// <param name="userIds"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        public List<App_User> GetListByUserId(string[] userIds, string appId)
        {
            // Both conditions must hold: a record is returned only when its UserID is in userIds
            // and its AppID equals appId. No sort is passed, so the order is left to the base
            // GetAll.
            var spec = Specification<App_User>.Create(t => userIds.Contains(t.UserID) && t.AppID == appId);
            return GetAll(spec);
        }

        /// <summary>
        /// 根据userId 获取记录
        /// </summary>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public List<App_User> GetListByUserId(string[] userIds)
        {
            var spec = Specification<App_User>.Create(t => userIds.Contains(t.UserID));
            return GetAll(spec, t => t.AddTime, SortOrder.Descending);
        }


        public App_User GetSingle(string userId, string appId)
        {
            var spec = Specification<App_User>.Create(t =>
                t.UserID == userId && t.AppID == appId
                );
            // Matches on both userId and appId; the result for zero or several matches is whatever
            // the base Single gives.
            return Single(spec);
        }


        public void DelOfUser(string[] userIds)
        {
            var spec = Specification<App_User>.Create(p 
                => userIds.Contains(p.UserID)
                );
            // Removes every link of each listed user across all applications, not only one app; an
            // empty userIds array matches nothing and deletes nothing.
            base.Delete(spec);
        }
    }
}

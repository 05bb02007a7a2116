/*
 * Reads client application records for lookups, paged and full lists, and duplicate checks. Each
 * query is a specification, and optional conditions are joined with And only when their argument
 * is present. List results come back newest first by AddTime.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class AppAccess : BaseAccess<App>
    {
        public AppAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// 获取一个应用信息
        /// </summary>
        /// <returns></returns>
        public App SingleFirst()
        {
            // Matches every record, so the result is whichever one Single yields, not a particular
            // app.
            var filter = Specification<App>.Create(p => true);
            return Single(filter);
        }


        public App SingleCore()
        {
            // Core apps are marked by IsCore equal to 1, and any other value counts as not core.
            var filter = Specification<App>.Create(p => p.IsCore == (short)1);
            return Single(filter);
        }


        /// <summary>
        /// 按应用Id获取一个应用信息
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        public App SingleByAppId(string appId)
        {
            var filterById = Specification<App>.Create(p => p.AppID == appId);
            return Single(filterById);
        }

        /// <summary>
        /// 分页获取所有APP
        /// </summary>
        /// <returns></returns>
        public List<App> PageApps(PageInfo pi, string keywords, short? status, short? isCore)
        {
            var filter = Specification<App>.Create(p => true);
            if (!string.IsNullOrEmpty(keywords))
            {
                // The keyword is searched in AppID, AppName and AppSecurityKey, so a fragment of
                // an app's key also finds the app.
                ISpecification<App> filterByKeywords = Specification<App>.Create(p => p.AppID.Contains(keywords) || p.AppName.Contains(keywords) || p.AppSecurityKey.Contains(keywords));
                filter = filter.And(filterByKeywords);
            }

            if (status.HasValue)
            {
                var filterByStatus = Specification<App>.Create(p => p.Status == (int)status);
                filter = filter.And(filterByStatus);
            }

            if (isCore.HasValue)
            {
                // isCore is compared against the same IsCore flag that SingleCore checks against
                // 1.
                var filterByStatus = Specification<App>.Create(p => p.IsCore == (int)isCore);
                filter = filter.And(filterByStatus);
            }

            return GetPage(pi, filter, p => p.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取所有的应用，按状态过滤
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<App> GetAllApps(short? status)
        {
            // A null status returns every app, sorted newest first.
            ISpecification<App> filter = Specification<App>.Create(p => true);
            if (status.HasValue)
            {
                var filterByStatus = Specification<App>.Create(p => p.Status == (int)status);
                filter = filter.And(filterByStatus);
            }

            var entities = GetAll(filter, p => p.AddTime, SortOrder.Descending);
            return entities;
        }


        /// <summary>
        /// 按应用名称查重
        /// </summary>
        /// <param name="AppName"></param>
        /// <param name="id">不为空时同时按应用ID过滤</param>
        /// <returns></returns>
        public bool IsExistsAppName(string AppName, string id)
        {
            // Pass the id of the app being edited so that it is not counted against itself.
            // Renaming app x to its own current name gives Name == name and ID != x, which matches
            // nothing, so the result is false. With an empty id, any app with that name counts as
            // a duplicate.
            ISpecification<App> filter = Specification<App>.Create(p => p.AppName == AppName);
            if (!string.IsNullOrEmpty(id))
            {
                ISpecification<App> filterByKeyword = Specification<App>.Create(p => p.ID != id);
                filter = filter.And(filterByKeyword);
            }
            var entity = Single(filter);
            return entity != null;
        }



    
            /// <summary>
        /// 按groupId数组查询
        /// </summary>
        /// <param name="GroupIds"></param>
        /// <returns></returns>
        public bool IsExistsGroup(string[] GroupIds)
        {
            // True when at least one app's Group is among GroupIds. An empty array matches no app,
            // so the result is false.
            ISpecification<App> filter = Specification<App>.Create(p => GroupIds.Contains(p.Group));
            var entity = Single(filter);
            return entity != null;
        }
    }


}

/*
 * Lists and looks up application groups, filtering by name and status and sorting newest first by
 * AddTime.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class AppGroupAccess : BaseAccess<AppGroup>
    {
        public AppGroupAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// 分页获取APP组
        /// </summary>
        /// <param name="pi"></param>
        /// <returns></returns>
        public List<AppGroup> PageAppGroups(PageInfo pi, string keywords, short? status)
        {
            var filter = Specification<AppGroup>.Create(p => true);
            if (!string.IsNullOrEmpty(keywords))
            {
                // The keyword is lowered here, before the lambda captures it, and Name is lowered
                // inside the filter, so the match ignores case. For example, "Ops" finds "DevOps".
                keywords = keywords.ToLower();
                var fiterKeyword = Specification<AppGroup>.Create(p => p.Name.ToLower().Contains(keywords));
                filter = filter.And(fiterKeyword);
            }
            if (status.HasValue)
            {
                // The nullable short is cast to int to compare with Status. A null status skips
                // this step, so all statuses are returned.
                ISpecification<AppGroup> fiterStatus = Specification<AppGroup>.Create(p => p.Status == (int)status);
                filter = filter.And(fiterStatus);
            }
            return this.GetPage(pi, filter, p => p.AddTime,SortOrder.Descending);
        }



        /// <summary>
        /// 获取所有的应用组
        /// </summary>
        /// <returns></returns>
        public List<AppGroup> AllAppGroups(short? status)
        {
            ISpecification<AppGroup> filter = Specification<AppGroup>.Create(p => true);
            if (status.HasValue)
            {
                var filterByStatus = Specification<AppGroup>.Create(p => p.Status == (int)status);
                filter = filter.And(filterByStatus);
            }

            // Unlike PageAppGroups there is no paging, so every matching group is loaded at once.
            var entities = GetAll(filter, p => p.AddTime, SortOrder.Descending);
            return entities;
        }


        /// <summary>
        /// 按Name获取一个应用组
        /// </summary>
        /// <returns></returns>
        public AppGroup SingleByName(string name)
        {
            // This is an exact name match, unlike the substring search in PageAppGroups, and
            // Single yields one group even if names repeat.
            var filter = Specification<AppGroup>.Create(p => p.Name == name);
            return Single(filter);
        }
    }


}

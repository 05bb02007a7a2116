/*
 * Filters notices by document type, urgency, publish state, archive state and a title keyword, and
 * returns them either as one full list or as a page. Both methods build the same chained
 * specification, in which every null or blank argument is simply left out, and both sort by
 * AddTime descending. A change to the filtering in one method has to be made in the other as well,
 * or the list and the paged view will disagree.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class NoticeAccess : BaseAccess<Sys_Notice>
    {
        public NoticeAccess(IDBContextAdapter dbContext) : base(dbContext) { }
        /// <summary>
        /// 按多条件查询通告列表
        /// </summary>
        /// <param name="docType">文档类型筛选</param>
        /// <param name="emergency">重要/一般类型筛选</param>
        /// <param name="ispublished">发布状态筛选</param>
        /// <param name="isarchive">归档状态筛选</param>
        /// <param name="keyword">搜索关键词（Title 模糊匹配）</param>
        public List<Sys_Notice> List(int? docType, int? emergency, int? ispublished, int? isarchive, string keyword)
        {
            // Starts from an always-true specification, so passing all nulls and a blank keyword
            // returns every notice.
            ISpecification<Sys_Notice> spec = Specification<Sys_Notice>.Create(p => true);
            if (docType.HasValue)
            {
                // Each filter is added only when its argument has a value. For example, docType =
                // 2 with everything else null matches only DocType == 2.
                spec = spec.And(Specification<Sys_Notice>.Create(p => p.DocType == docType.Value));
            }
            if (emergency.HasValue)
            {
                // The emergency argument is matched against the Urgent field.
                spec = spec.And(Specification<Sys_Notice>.Create(p => p.Urgent == emergency.Value));
            }
            if (ispublished.HasValue)
            {
                spec = spec.And(Specification<Sys_Notice>.Create(p => p.IsPublished == ispublished.Value));
            }
            if (isarchive.HasValue)
            {
                spec = spec.And(Specification<Sys_Notice>.Create(p => p.IsArchive == isarchive.Value));
            }
            // IsNullOrWhiteSpace means a keyword such as "  " is ignored rather than matched
            // against titles.
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                spec = spec.And(Specification<Sys_Notice>.Create(p => p.Title.Contains(keyword)));
            }
            // GetAll returns every match without paging, newest first.
            return GetAll(spec, o => o.AddTime, SortOrder.Descending, "");
        }
        /// <summary>
        /// 分页查询通告列表
        /// </summary>
        /// <param name="docType">文档类型筛选</param>
        /// <param name="emergency">重要/一般类型筛选</param>
        /// <param name="ispublished">发布状态筛选</param>
        /// <param name="isarchive">归档状态筛选</param>
        /// <param name="keyword">搜索关键词（Title 模糊匹配）</param>
        /// <param name="pi">分页参数</param>
        public List<Sys_Notice> PageNotices(int? docType, int? emergency, int? ispublished, int? isarchive, string keyword, PageInfo pi)
        {
            // Same filter chain as List; only the final call differs, returning a single page from
            // pi.
            ISpecification<Sys_Notice> spec = Specification<Sys_Notice>.Create(p =>true);
            if (docType.HasValue)
            {
                spec = spec.And(Specification<Sys_Notice>.Create(p => p.DocType == docType.Value));
            }
            if (emergency.HasValue)
            {
                spec = spec.And(Specification<Sys_Notice>.Create(p => p.Urgent == emergency.Value));
            }
            if (ispublished.HasValue)
            {
                spec = spec.And(Specification<Sys_Notice>.Create(p => p.IsPublished == ispublished.Value));
            }
            if (isarchive.HasValue)
            {
                spec = spec.And(Specification<Sys_Notice>.Create(p => p.IsArchive == isarchive.Value));
            }
            if (!string.IsNullOrWhiteSpace(keyword))
            {
                spec = spec.And(Specification<Sys_Notice>.Create(p => p.Title.Contains(keyword)));
            }
            // Pages are cut after sorting by AddTime descending, so page one holds the newest
            // matching notices.
            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending, "");
        }
    }
}

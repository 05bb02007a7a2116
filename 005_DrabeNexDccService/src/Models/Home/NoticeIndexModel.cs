/*
 * Notice list page model with a keyword and a page of notices, each wrapped in VM, with the paging
 * arguments normalized into the inherited Pager.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.Home
{
    public class NoticeIndexModel : ListBaseModel
    {
        public List<VM<Sys_Notice>> Results { get; set; }
        public string Keyword { get; set; }

        /// <summary>
        /// 页面数据模型
        /// </summary>
        /// <param name="kw">关键词</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="pageSize">页面容量</param>
        public NoticeIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            this.Results = new List<VM<Sys_Notice>>();
            this.Keyword = kw;
            // Page index null, 0 or -1 becomes 1; page size null, 0 or 100
            // becomes 20, while 2 through 50 pass through.
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

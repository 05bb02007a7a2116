/*
 * Session list page model with a keyword and an empty Session result list. Missing or negative
 * page indexes become 1, and page sizes outside 2 to 50 become 20.
 */
using DrabeNex.DccService.Framework.Contracts;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class SessionIndexModel : ListBaseModel
    {
        public List<Session> Results { get; set; }
        public string Keyword { get; set; }
        public SessionIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            this.Results = new List<Session>();
            this.Keyword = kw;
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            // For example, a page size of 1 or 51 is replaced by 20.
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

/*
 * Model for the cache page: a page of cache key strings with clamped paging.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class CacheIndexModel : ListBaseModel
    {
        public List<string> Keys { get; set; }

        public CacheIndexModel(
            int? pageIndex,
            int? pageSize)
        {
            // A missing or negative index becomes 1; a size outside 2 to 50 becomes 20, so size 0
            // becomes 20.
            pageIndex = (pageIndex == null || pageIndex < 1) ? 1 : pageIndex;
            pageSize = (pageSize == null || pageSize < 2 || pageSize > 50) ? 20 : pageSize;
            Pager.PageIndex = pageIndex.Value;
            Pager.PageSize = pageSize.Value;
            Keys = new List<string>();
        }
    }
}

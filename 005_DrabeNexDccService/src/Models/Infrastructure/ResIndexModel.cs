/*
 * Holds one page of Sys_Menu results and the search keyword for the resource list, with page
 * number and size normalized before they go into the inherited Pager.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class ResIndexModel : ListBaseModel
    {
        public string Keyword { get; set; }
        public List<Sys_Menu> Results { get; set; }
        public ResIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            this.Results = new List<Sys_Menu>();
            this.Keyword = kw;
            // A missing or negative page index becomes 1, while zero passes through unchanged.
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

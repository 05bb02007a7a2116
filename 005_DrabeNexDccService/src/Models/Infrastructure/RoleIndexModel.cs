/*
 * Role list page model that keeps the search keyword and a list of Sys_Role results, which starts
 * empty, and normalizes the requested page before storing it in the inherited Pager.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class RoleIndexModel : ListBaseModel
    {
        public List<Sys_Role> Results { get; set; }
        public string Keyword { get; set; }
        public RoleIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            this.Results = new List<Sys_Role>();
            this.Keyword = kw;
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            // A missing page size, or one outside 2 to 50, falls back to 20; for example 1 and 60
            // both become 20, while 50 is kept.
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

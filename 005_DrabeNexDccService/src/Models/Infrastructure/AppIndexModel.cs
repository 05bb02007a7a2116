/*
 * Models for the app list page and the app edit form: the list carries the keyword and clamped
 * paging, and the form pairs one app with the groups offered for it.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class AppIndexModel : ListBaseModel
    {
        public List<App> Results { get; set; } = [];
        public string? Keyword { get; set; }
        public AppIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            Keyword = kw;
            // The page defaults to 1 when missing or negative; a size that is missing or outside 2
            // to 50 falls back to 20, so a requested size of 1 becomes 20.
            pageIndex = (pageIndex == null || pageIndex < 1) ? 1 : pageIndex;
            pageSize = (pageSize == null || pageSize < 2 || pageSize > 50) ? 20 : pageSize;
            Pager.PageIndex = pageIndex.Value;
            Pager.PageSize = pageSize.Value;
        }
    }

    public class AppInfoModel : ListBaseModel
    {
        public App Result { get; set; } = new App();
        public List<AppGroup> AppGroups { get; set; } = new List<AppGroup>();
    }
}

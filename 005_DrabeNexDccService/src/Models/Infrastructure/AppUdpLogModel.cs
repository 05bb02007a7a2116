/*
 * Models for the app update log list and its edit form: each carries the list of apps to choose
 * from, and the list model also carries the keyword and paging.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class AppUpdateLogIndexModel : ListBaseModel
    {
        public List<App_UpdateLog> Results { get; set; } = [];
        public string? Keyword { get; set; }
        public List<App> AppList { get; set; }
        public AppUpdateLogIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            this.Keyword = kw;
            // Paging follows the same rule as the other list pages: negative or missing index
            // becomes 1, and a size outside 2 to 50 becomes 20; for example, size 51 becomes 20.
            pageIndex = (pageIndex == null || pageIndex < 1) ? 1 : pageIndex;
            pageSize = (pageSize == null || pageSize < 2 || pageSize > 50) ? 20 : pageSize;
            Pager.PageIndex = pageIndex.Value;
            Pager.PageSize = pageSize.Value;
            // Starts empty so the view can render the app selector before a controller fills it.
            AppList = new List<App>();
        }
    }

    public class AppUpdateLogInfoModel : ListBaseModel
    {
        public App_UpdateLog Result { get; set; }
        public List<App> AppList { get; set; }
        public AppUpdateLogInfoModel()
        {
            Result = new App_UpdateLog();
            AppList = new List<App>();
        }
    }
}

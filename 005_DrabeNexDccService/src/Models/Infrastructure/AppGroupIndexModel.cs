/*
 * Models for the app group list page and the single-group form: the list keeps the keyword, status
 * filter and paging, while the form holds one group.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class AppGroupIndexModel : ListBaseModel
    {

        public List<AppGroup> Results { get; set; } = [];

        public string? Keyword { get; set; }

        public short? Status { get; set; }
        public AppGroupIndexModel(string kw, short? status, int? pageIndex, int? pageSize)
        {
            this.Keyword = kw;
            this.Status = status;
            // A null or negative index becomes 1, and a size that is null, below 2 or above 50
            // becomes 20; so (pageIndex -2, pageSize 100) gives page 1 of 20, while (3, 30) is
            // kept.
            pageIndex = (pageIndex == null || pageIndex < 1) ? 1 : pageIndex;
            pageSize = (pageSize == null || pageSize < 2 || pageSize > 50) ? 20 : pageSize;
            Pager.PageIndex = pageIndex.Value;
            Pager.PageSize = pageSize.Value;            
        }
    }

    public class AppGroupInfoModel : ListBaseModel
    {
        /// <summary>
        /// Left null until a controller assigns the group being edited.
        /// </summary>
        public AppGroup Result { get; set; }
    }
}

/*
 * Login log page model: the filters (keyword, time range, user name) and the page of log rows.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.Behavior
{
    public class UserLoginIndexModel : ListBaseModel
    {
        public string Keyword { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public string UserName { get; set; }
        public List<Sys_UserLoginLog> Results { get; set; } = new List<Sys_UserLoginLog>();

        /// <summary>
        /// The filters are kept as given, and null means no filter. The paging values are
        /// normalized into the inherited Pager.
        /// </summary>
        public UserLoginIndexModel(string? kw, int? pageIndex, int? pageSize, DateTime? startTime, DateTime? endTime, string? userName)
        {
            this.Keyword = kw;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.UserName = userName;
            // A missing or zero page index becomes 1, so a negative value also becomes 1.
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            // A page size outside 2–50 falls back to 20: 1 or 100 gives 20, while 50 is kept.
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

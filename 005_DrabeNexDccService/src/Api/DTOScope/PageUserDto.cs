/*
 * One page of users together with its pager.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Api.DTOScope
{
    public class PageUserDto 
    {
        public PageInfo Pager { get; set; }

        public List<UserDto> Results { get; set; }

        /// <summary>
        /// The inputs are clamped: a size of 2 becomes 5, a size of 5000 becomes 1000, and page 0
        /// becomes 1. The defaults give page 1 of 20 users.
        /// </summary>
        public PageUserDto(int pageIndex = 1,int pageSize = 20)
        {
            if (pageSize < 5) pageSize = 5;
            if (pageSize > 1000) pageSize = 1000;
            if (pageIndex < 1) pageIndex = 1;
            Pager = new PageInfo()
            {
                PageIndex = pageIndex,
                PageSize = pageSize,
            };
            this.Results = new List<UserDto>();
        }
    }
}

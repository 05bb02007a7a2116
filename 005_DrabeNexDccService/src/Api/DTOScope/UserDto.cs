/*
 * A user profile built on BaseDto: login and display names, phone, job number, order, avatar, sex,
 * email and last login time, plus lists of data-area IDs and paths.
 */
using System;
using DrabeNex.DccService.Framework.Connector.DBLite;
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Contracts;

namespace DrabeNex.DccService.Api.DTOScope
{
    [System.Serializable]
    public class UserDto : BaseDto
    {
        public string LoginName { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        public string HandleTel { get; set; } = string.Empty;

        public string JobNumber { get; set; } = string.Empty;

        public int? UserOrder { get; set; }

        public string Avatar { get; set; } = string.Empty;

        /// <summary>
        /// Sex defaults to "男" (male) when it is not set.
        /// </summary>
        public string Sex { get; set; } = "男";

        public string Email { get; set; } = string.Empty;

        /// <summary>
        /// LastLoginTime stays null until it is assigned.
        /// </summary>
        public DateTime? LastLoginTime { get; set; }

        public List<string> LogicalDataAreaIds { get; set; }

        public List<string> ActualAreaPaths { get; set; }

        public UserDto()
        {
            // Both area lists are never null on construction.
            LogicalDataAreaIds = new List<string>();
            ActualAreaPaths = new List<string>();
        }

      
    }
}

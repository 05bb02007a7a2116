/*
 * User list page model holding the keyword, role and organization filters, the matching users and,
 * once resolved, the chosen organization and role. Paging follows the shared rule: a missing or
 * negative page index becomes 1, and a size outside 2 to 50 becomes 20.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class UserIndexModel : ListBaseModel
    {
        public List<Sys_User> Results { get; set; }
        public string Keyword { get; set; } = string.Empty;
        public string OrganID { get; set; } = string.Empty;
        public SSO_Organization Organ { get; set; }
        public string RoleID { get; set; }
        public Sys_Role Role { get; set; }
        public UserIndexModel(string? kw, string? roleID, string? organID, int? status, int? pageIndex, int? pageSize)
        {
            this.Results = new List<Sys_User>();
            // These assignments replace the string.Empty initializers, so a null kw or organID
            // leaves the property null.
            this.Keyword = kw;
            this.OrganID = organID;
            this.RoleID = roleID;
            // Organ and Role stay null until they are assigned.
            this.Organ = null;
            this.Role = null;
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

/*
 * User detail model holding the user, their profile info, role links and roles, organization links
 * and organizations, and logical data areas. The constructor sets Result and UserInfo to new
 * objects and every list to an empty one, so none of them is null after construction.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class UserInfoModel : ListBaseModel
    {
        public Sys_User? Result { get; set; }
        public Sys_UserInfo? UserInfo { get; set; }
        public List<Sys_UserRole> UserRoles { get; set; }
        public List<Sys_Role> Roles { get; set; }
        public List<SSO_OrganizationUser> UserOrgans { get; set; }
        public List<SSO_Organization> Organs { get; set; }

        public List<LogicalDataArea> DataAreaList { get; set; }
        public UserInfoModel()
        {
            this.Result = new Sys_User();
            this.UserInfo = new Sys_UserInfo();
            this.UserRoles = new List<Sys_UserRole>();
            this.Organs = new List<SSO_Organization>();
            this.Roles = new List<Sys_Role>();
            this.DataAreaList = new List<LogicalDataArea>();
            this.UserOrgans = new List<SSO_OrganizationUser>();
        }
    }
}

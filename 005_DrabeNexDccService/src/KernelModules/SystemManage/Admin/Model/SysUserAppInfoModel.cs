/*
 * Flattens a user entity into a view model, copying login name, display name, phone, job number
 * and status. ToModel does not fill the role and organisation assignments, so they stay empty
 * lists.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.SystemManage.Admin.Model
{
    public class SysUserAppInfoModel
    {
        public string ID { get; set; } = string.Empty;
        public string LoginName { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        public string HandleTel { get; set; } = string.Empty;
        public int Status { get; set; }
        public string JobNumber { get; set; } = string.Empty;

        public List<string> AssignRoles { get; set; } = new List<string>();
        public List<string> AssignOrganizations { get; set; } = new List<string>();

        /// <summary>
        /// Entity values are copied as they are, so a null string on the entity replaces the
        /// empty-string default here.
        /// </summary>
        public static SysUserAppInfoModel ToModel(Sys_User entity)
        {
            return new SysUserAppInfoModel()
            {
                ID = entity.ID,
                LoginName = entity.LoginName,
                DisplayName = entity.DisplayName,
                HandleTel = entity.HandleTel,
                JobNumber = entity.JobNumber,
                Status = entity.Status,
            };
        }
    }
}

/*
 * Flattens a role entity into a view model carrying its ID, AppID, name and permission sources.
 * ToModel does not set AssignUsers, so it stays an empty list.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.SystemManage.Admin.Model
{
    public class SysRoleAppInfoModel
    {
        public string ID { get; set; } = string.Empty;
        public string AppID { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;

        public List<string> PermissionSources { get; set; } = new List<string>();
        public List<string> AssignUsers { get; set; } = new List<string>();

        /// <summary>
        /// PermissionSources is assigned by reference, so changing the model's list also changes
        /// the entity's list.
        /// </summary>
        public static SysRoleAppInfoModel ToModel(App_Role entity)
        {
            return new SysRoleAppInfoModel()
            {
                ID = entity.ID,
                AppID = entity.AppID,
                Name = entity.Name,
                PermissionSources = entity.PermissionSources,
            };
        }
    }
}

/*
 * Holds the Sys_Info settings record, which may stay null, and a role list that the constructor
 * starts empty.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class SettingModel : BaseModel
    {
        public Sys_Info? Result { get; set; }
        public List<Sys_Role> Roles { get; set; }
        public SettingModel()
        {
            this.Roles = new List<Sys_Role>();
        }
    }
}

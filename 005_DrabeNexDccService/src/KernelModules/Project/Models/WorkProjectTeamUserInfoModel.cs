/*
 * Carries a single team member record for the edit page, created empty so a new-member form has an
 * object to bind to.
 */
using System.ComponentModel.DataAnnotations;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectTeamUserInfoModel : BaseModel
    {
        public WorkProject_TeamUser Result { get; set; } = new WorkProject_TeamUser();


    }
}

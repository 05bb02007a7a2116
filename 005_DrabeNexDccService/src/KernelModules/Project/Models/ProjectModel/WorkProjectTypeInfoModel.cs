/*
 * Carries a single project type record for its edit page, initialized empty rather than null.
 */
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.Project.Models.ProjectModel
{
    public class WorkProjectTypeInfoModel : BaseModel
    {

        public WorkProject_Type Result { get; set; } = new WorkProject_Type();
    }
}

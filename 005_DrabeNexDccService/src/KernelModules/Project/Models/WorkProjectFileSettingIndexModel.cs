/*
 * List model carrying the single project-file setting, created up front so it is never null.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectFileSettingIndexModel : ListBaseModel
    {
        public WorkProject_FileSetting Result { get; set; } = new WorkProject_FileSetting();
    }
}

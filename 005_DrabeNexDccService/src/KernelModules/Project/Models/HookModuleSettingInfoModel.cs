/*
 * Detail model for one hook module setting. Result is created up front, so it is never null, even
 * for a new record.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class HookModuleSettingInfoModel : BaseModel
    {
        public HookModuleSetting Result { get; set; }  

        public HookModuleSettingInfoModel()
        {
            Result = new HookModuleSetting();
        }
    }
}

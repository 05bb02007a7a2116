/*
 * Paged list model for hook module settings. It holds a keyword and a status filter, plus results
 * wrapped in VData.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    /// <summary>
    /// Status is an int and defaults to 0, which its comment lists as disabled, so an unset filter
    /// means disabled.
    /// </summary>
    public class HookModuleSettingIndexModel : ListBaseModel
    {
        /// <summary>
        /// 关键词
        /// </summary>
        public string KW { get; set; }
        /// <summary>
        /// 状态（0-禁用；1-启用;）
        /// </summary>
        public int Status { get; set; }

        public List<VData<HookModuleSetting>> Results { get; set; }

        /// <summary>
        /// A null, zero or negative page index becomes 1. A null page size, or one
        /// outside 2–50, becomes 20, so 80 gives 20.
        /// </summary>
        public HookModuleSettingIndexModel(int? pageIndex, int? pageSize)
        {
            Results = new List<VData<HookModuleSetting>>();
            if (pageIndex == null || pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize == null || pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

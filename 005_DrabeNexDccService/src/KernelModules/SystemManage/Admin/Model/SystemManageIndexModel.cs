/*
 * Holds a paged result for system-management lists, with untyped Results and the Pager inherited
 * from ListBaseModel.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.SystemManage.Admin.Model
{
    public class SystemManageIndexModel : ListBaseModel
    {
        public List<object> Results { get; set; } = new List<object>();

        public SystemManageIndexModel() { }

        /// <summary>
        /// A null, zero or negative page index becomes 1. A null page size, or one
        /// outside 2–100, becomes 20, so both 1 and 150 give 20.
        /// </summary>
        public SystemManageIndexModel(int? pageIndex, int? pageSize)
        {
            if (pageIndex == null || pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize == null || pageSize < 2 || pageSize > 100)
            {
                pageSize = 20;
            }
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

/*
 * Paged list model for projects wrapped in VData.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectIndexModel : ListBaseModel
    {
        public List<VData<WorkProject>> Results { get; set; } = new List<VData<WorkProject>>();
        /// <summary>
        /// Leaves the Pager at ListBaseModel's defaults.
        /// </summary>
        public WorkProjectIndexModel() { }

        /// <summary>
        /// A null, zero or negative page index becomes 1. A null page size, or one
        /// outside 2–100, becomes 20, so 100 is kept and 101 gives 20.
        /// </summary>
        public WorkProjectIndexModel(int? pageIndex, int? pageSize)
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

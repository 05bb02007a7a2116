/*
 * Paged list model for project files wrapped in VData. Its page-size ceiling of 90 differs from
 * the other list models.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectFileIndexModel : ListBaseModel
    {
        public List<VData<WorkProject_File>> Results { get; set; } = new List<VData<WorkProject_File>>();
        /// <summary>
        /// Leaves the Pager at whatever ListBaseModel sets.
        /// </summary>
        public WorkProjectFileIndexModel() { }
        /// <summary>
        /// A null, zero or negative page index becomes 1. A null page size, or one
        /// outside 2–90, becomes 20, so 90 is kept and 91 gives 20.
        /// </summary>
        public WorkProjectFileIndexModel(int? pageIndex, int? pageSize)
        {
            if (pageIndex == null || pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize == null || pageSize < 2 || pageSize > 90)
            {
                pageSize = 20;
            }
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

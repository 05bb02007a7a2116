/*
 * Paged list model for project-file flow screens, holding files wrapped in VData.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectFileFlowIndexModel : ListBaseModel
    {
        public List<VData<WorkProject_File>> Results { get; set; } = new List<VData<WorkProject_File>>();

        /// <summary>
        /// A null, zero or negative page index becomes 1. A null page size, or one
        /// outside 2–50, becomes 20.
        /// </summary>
        public WorkProjectFileFlowIndexModel(int? pageIndex, int? pageSize)
        {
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

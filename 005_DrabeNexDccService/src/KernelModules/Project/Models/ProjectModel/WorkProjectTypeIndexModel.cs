/*
 * Holds one page of project type results and normalizes the page index and size when it is
 * constructed.
 */
using System.Collections.Generic;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.Project.Models.ProjectModel
{
    public class WorkProjectTypeIndexModel : ListBaseModel
    {

        public WorkProjectTypeIndexModel(int? pageIndex, int? pageSize)
        {
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            // The upper limit here is 100, not 50 as in the other list models, so a size of 80 is
            // kept while 101 falls back to 20.
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 100)
                pageSize = 20;//默认为20条
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
        public List<VData<WorkProject_Type>> Results { get; set; } = new List<VData<WorkProject_Type>>();
    }
}

/*
 * Holds one page of milestone results and the project list shown beside them, and cleans up the
 * paging values when it is constructed.
 */
using System.Collections.Generic;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectMilepostIndexModel : ListBaseModel
    {
        public WorkProjectMilepostIndexModel(int? pageIndex, int? pageSize)
        {
            // A null, zero or negative page index becomes 1. A size outside 2 to 50
            // becomes 20, so (0, 80) gives index 1 and size 20.
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;//默认为20条
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
            Results = new List<VData<WorkProject_Milepost>>();
            WorkProjects = new List<WorkProject>();
        }
        public List<VData<WorkProject_Milepost>> Results { get; set; }

        public List<WorkProject> WorkProjects { get; set; }


    }
}

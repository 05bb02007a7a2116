/*
 * Holds one page of task results, along with the project, milestone and user lists that a task
 * list page needs. It normalizes the requested page index and size before anything reads Pager.
 */
using System.Collections.Generic;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectTaskIndexModel: ListBaseModel
    {
        public WorkProjectTaskIndexModel(int? pageIndex, int? pageSize)
        {
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            // A size that is missing, below 2 or above 50 falls back to 20, so asking for 1 row
            // per page gives 20. An index of 0 or below becomes 1.
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;//默认为20条
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
            Results = new List<VData<WorkProject_Task>>();
            WorkProjects = new List<WorkProject>();
            WorkProjectMileposts = new List<WorkProject_Milepost>();
            Users = new List<Framework.Core.DBAccess.Entities.Sys_User>();
        }
        public List<VData<WorkProject_Task>> Results { get; set; }

        public List<WorkProject> WorkProjects { get; set; }

        public List<WorkProject_Milepost> WorkProjectMileposts { get; set; }

        public List<Framework.Core.DBAccess.Entities.Sys_User> Users { get; set; }

    }
}

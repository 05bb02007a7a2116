/*
 * Holds one page of team member results. The parameterless constructor leaves Pager as the base
 * class set it; the other constructor applies the same clamping as the other list models.
 */
using System.Collections.Generic;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.Project.Models
{
    public class WorkProjectTeamUserIndexModel : ListBaseModel
    {
        public WorkProjectTeamUserIndexModel()
        {

        }
        public WorkProjectTeamUserIndexModel(int? pageIndex, int? pageSize)
        {
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            // A size of 1 or 51 becomes 20, and a null or negative index becomes 1.
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;//默认为20条
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
        public List<VData<WorkProject_TeamUser>> Results { get; set; } = new List<VData<WorkProject_TeamUser>>();



    }
}

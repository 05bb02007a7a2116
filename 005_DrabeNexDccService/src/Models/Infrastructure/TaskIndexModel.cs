/*
 * Scheduled job list model holding a page of jobs, each wrapped in VM, with the page arguments
 * normalized into the inherited Pager.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class TaskIndexModel : ListBaseModel
    {
        public List<VM<WorkAgentJobInfo>> Jobs { get; set; }

        /// <summary>
        /// Takes no keyword; only paging is set, using the same defaults of page 1 and size 20.
        /// </summary>
        public TaskIndexModel(int? pageIndex, int? pageSize)
        {
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
            this.Jobs = new List<VM<WorkAgentJobInfo>>();
        }
    }
}

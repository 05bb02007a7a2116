/*
 * Job detail model whose Result starts as a new WorkAgentJobInfo, so it is not null after
 * construction.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class TaskInfoModel : ListBaseModel
    {
        public WorkAgentJobInfo Result { get; set; }
        public TaskInfoModel()
        {
            this.Result = new WorkAgentJobInfo();
        }
    }
}

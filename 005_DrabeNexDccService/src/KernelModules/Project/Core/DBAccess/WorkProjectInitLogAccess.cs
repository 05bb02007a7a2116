/*
 * Finds the most recent initialization log for each project in a set.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectInitLogAccess : BaseAccess<WorkProjectInitLog>
    {
        public WorkProjectInitLogAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// 获取一组工程的最新初始化任务
        /// </summary>
        /// <param name="projectIds"></param>
        /// <returns></returns>
        public List<WorkProjectInitLog> GetLastInitLogs(string[] projectIds)
        {
            // Runs one Single query per project ID, ordered newest AddTime first, so n IDs cost n
            // queries. Projects without a log are skipped, so the list can be shorter than
            // projectIds. A null array throws in the foreach.
            List<WorkProjectInitLog> logs = new List<WorkProjectInitLog>();
            foreach (var item in projectIds)
            {
                ISpecification<WorkProjectInitLog> spec = Specification<WorkProjectInitLog>.Create(p => item == p.ProjectID);
                var log = this.Single(spec, o => o.AddTime, SortOrder.Descending);
                if (log != default(WorkProjectInitLog))
                    logs.Add(log);
            }
            return logs;

        }
    }
}

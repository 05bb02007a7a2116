/*
 * Searches work log entries by AddTime range and by user, returning one page at a time through
 * GetPage with the newest entries first.
 */
using LiteDB;
using MongoDB.Driver;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkTaskAccess : BaseAccess<WorkTask>
    {
        public WorkTaskAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// 工作日志搜索
        /// </summary>
        public List<WorkTask> PageWorkTasks(PageInfo pi, DateTime? startTime, DateTime? endTime, string userName, string userid = "")
        {
            var q = Specification<WorkTask>.Create(p => true);
            if (startTime != null)
            {
                q = q.And(Specification<WorkTask>.Create(p => p.AddTime >= startTime));

            }
            if (endTime != null)
            {
                // Adding a day makes endTime include its whole day: an endTime at midnight admits
                // entries up to, but not including, the next midnight.
                q = q.And(Specification<WorkTask>.Create(p => p.AddTime < endTime.Value.AddDays(1)));

            }
            if (!string.IsNullOrEmpty(userName))
            {
                // The user name must match TUName exactly. The name and userid can both be given,
                // and then both must hold.
                q = q.And(Specification<WorkTask>.Create(p => p.TUName == userName));

            }
            // userid defaults to an empty string, which adds no clause.
            if (!string.IsNullOrEmpty(userid))
            {
                q = q.And(Specification<WorkTask>.Create(p => p.TUId == userid));

            }

            return GetPage(pi, q, o => o.AddTime, SortOrder.Descending);
        }


    }

}

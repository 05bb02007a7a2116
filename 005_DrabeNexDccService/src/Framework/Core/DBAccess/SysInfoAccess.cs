/*
 * Returns the most recently added system info row by sorting all rows on AddTime descending.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class SysInfoAccess : BaseAccess<Sys_Info>
    {
        public SysInfoAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// 获取最后发布的系统信息
        /// </summary>
        /// <returns></returns>
        public Sys_Info SingleInfo()
        {
            var specification = Specification<Sys_Info>.Create(p => true);
            // Calls the shared context directly with an always-true predicate, so the sort alone
            // picks the row. Rows added at 09:00 and 10:00 give the 10:00 one.
            return _context.Get<Sys_Info>(specification, o => o.AddTime, SortOrder.Descending);
        }
    }
}

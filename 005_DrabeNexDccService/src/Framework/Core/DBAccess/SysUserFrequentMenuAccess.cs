/*
 * Reads each user's frequent-menu records, either all of them for one user or the single record
 * for a user and menu id.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess;

public class SysUserFrequentMenuAccess: BaseAccess<Sys_UserFrequentMenu>
{
        public SysUserFrequentMenuAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
            
        }

        public List<Sys_UserFrequentMenu> ListByUserId(string userId)
        {
            ISpecification<Sys_UserFrequentMenu> specification = Specification<Sys_UserFrequentMenu>.Create(m => m.UserId == userId);
            // The list is sorted by Frequent, descending, so the most-used menus come first.
            return base.GetAll(specification,o=>o.Frequent,SortOrder.Descending);
        }

        public Sys_UserFrequentMenu SingleByUserIdAndFMId(string userId, string fmid)
        {
            // Both UserId and FMId must match, and an oldest-first AddTime ordering is passed
            // along to Single.
            ISpecification<Sys_UserFrequentMenu> specification =
                Specification<Sys_UserFrequentMenu>.Create(m => m.UserId == userId && m.FMId == fmid);

            return base.Single(specification, o => o.AddTime, SortOrder.Ascending);
        }
}

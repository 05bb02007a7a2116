/*
 * Pages installation positions by optional status and exact code, newest AddTime first, starting
 * from a match-all specification and adding an And clause for each filter that was given.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Device.DBAccess
{
    public class InstallationPositionAccess : BaseAccess<InstallationPosition>
    {
        public InstallationPositionAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// pi goes straight to GetPage; unlike the point-table query, there is no branch that
        /// returns all matches when it is null.
        /// </summary>
        public List<InstallationPosition> PageInstallationPositionList(PageInfo pi, string code, int? status)
        {
            var spec = Specification<InstallationPosition>.Create(p => true);
            if (status.HasValue)
            {
                spec = spec.And(Specification<InstallationPosition>.Create(c => c.Status == status.Value));
            }

            if (!string.IsNullOrEmpty(code))
            {
                spec = spec.And(Specification<InstallationPosition>.Create(c => c.Code == code));
            }
            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
        }
    }
}

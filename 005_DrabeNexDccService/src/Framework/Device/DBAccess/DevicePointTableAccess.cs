/*
 * Point tables are read through the shared base access layer. Each query starts from a match-all
 * specification and adds an And clause for every filter that was supplied, then either pages the
 * results or returns all of them, newest AddTime first. SingleByCode finds one table by its exact
 * code.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Device.DBAccess
{
    public class DevicePointTableAccess : BaseAccess<DevicePointTable>
    {
        public DevicePointTableAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Despite its name, keywords is matched against Code exactly, not as a substring; when pi
        /// is null every match is returned instead of one page.
        /// </summary>
        public List<DevicePointTable> GetList(PageInfo pi, string keywords, bool? locked)
        {
            var spec = Specification<DevicePointTable>.Create(p => true);
            if (!string.IsNullOrEmpty(keywords))
            {
                spec = spec.And(Specification<DevicePointTable>.Create(c => c.Code == keywords));
            }

            if (locked.HasValue)
            {
                spec = spec.And(Specification<DevicePointTable>.Create(c => c.Locked == locked.Value));
            }

            if (pi != null)
            {
                return base.GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
            }

            return base.GetAll(spec, o => o.AddTime, SortOrder.Descending, "");
        }

        public DevicePointTable SingleByCode(string code)
        {
            var spec = Specification<DevicePointTable>.Create(p => code == p.Code);
            return Single(spec);
        }
    }
}

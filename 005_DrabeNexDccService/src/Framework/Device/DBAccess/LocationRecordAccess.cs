/*
 * Pages a device's location track, filtering by device code, device SN and an optional time window
 * on AddTime, newest first. Each filter is added only when its argument is non-empty or has a
 * value, so all-null arguments page through every record.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
namespace DrabeNex.DccService.Framework.Device.DBAccess
{
    public class LocationRecordAccess : BaseAccess<LocationRecord>
    {
        public LocationRecordAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        public List<LocationRecord> Paged(PageInfo pi, string deviceCode, string deviceSn, DateTime? sTime, DateTime? eTime)
        {
            var specs = Specification<LocationRecord>.Create(l => true);

            if (!string.IsNullOrEmpty(deviceCode))
            {
                specs = specs.And(Specification<LocationRecord>.Create(l => l.DeviceCode == deviceCode));
            }

            if (!string.IsNullOrEmpty(deviceSn))
            {
                specs = specs.And(Specification<LocationRecord>.Create(l => l.DeviceSN == deviceSn));
            }

            // Both bounds are inclusive: with sTime 08:00 and eTime 09:00, a record at exactly
            // 09:00 is kept. Either bound can be given alone to leave that side of the range open.
            if (sTime.HasValue)
            {
                specs = specs.And(Specification<LocationRecord>.Create(l => l.AddTime >= sTime.Value));
            }

            if (eTime.HasValue)
            {
                specs = specs.And(Specification<LocationRecord>.Create(l => l.AddTime <= eTime.Value));
            }

            return GetPage(pi, specs, (l) => l.AddTime, SortOrder.Descending);
        }
    }
}

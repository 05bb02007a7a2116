/*
 * Serves location data by building a new data-access object over the base service's kernel context
 * on every call and handing the work to it, so no state is kept between calls. It looks up a
 * device by serial number, inserts location records, and pages location records with optional
 * device and time filters.
 */
using System;
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
using DrabeNex.DccService.Framework.Device.DBAccess;

namespace DrabeNex.DccService.Framework.Device.Services
{
    public class LocationService : BaseService
    {
        public LocationService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        public DeviceInfo SingleDeviceBySN(string sn)
        {
            // The result is whatever DeviceInfoAccess.SingleByDeviceSN yields for an exact SN
            // match.
            var dal = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            return dal.SingleByDeviceSN(sn);
        }

        public void AddLocation(LocationRecord model)
        {
            var dal = new LocationRecordAccess(DBFactory.KernelFactory.Value.Context);
            dal.Insert(model, false);
        }

        public List<LocationRecord> Paged(PageInfo pi, string deviceCode, string deviceSn, DateTime? sTime, DateTime? eTime)
        {
            var dal = new LocationRecordAccess(DBFactory.KernelFactory.Value.Context);
            // Every filter argument is passed on exactly as given, including nulls.
            return dal.Paged(pi, deviceCode, deviceSn, sTime, eTime);
        }
    }
}

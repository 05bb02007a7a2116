/*
 * Looks up device records by serial number, code, id, meta id or category, and builds filtered,
 * sorted lists and pages of them. Single lookups pass one equality condition to the base class's
 * Single. List methods start from an always-true specification and add one And condition for each
 * supplied filter, so any filter left out widens the result. HasDeviceOfDeviceCategoryId answers
 * yes or no by counting matches.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using System.Linq;

namespace DrabeNex.DccService.Framework.Device.DBAccess
{
    public class DeviceInfoAccess : BaseAccess<DeviceInfo>
    {
        public DeviceInfoAccess(IDBContextAdapter dbContext) : base(dbContext)
        {

        }

        public bool HasDeviceOfDeviceCategoryId(string catId)
        {
            ISpecification<DeviceInfo> spec = Specification<DeviceInfo>.Create(p => p.DeviceCategoryId == catId);
            // Any count above zero gives true: a category with 3 devices gives true, and one with
            // none gives false.
            return this.Count(spec) > 0;
        }

      
        public DeviceInfo SingleByDeviceSN(string sn)
        {
            ISpecification<DeviceInfo> spec = Specification<DeviceInfo>.Create(p => p.SN == sn);
            return Single(spec);
            
        }

         public DeviceInfo SingleByCode(string code)
         {
             ISpecification<DeviceInfo> spec = Specification<DeviceInfo>.Create(s => s.Code == code);
             return Single(spec);
         }

         public DeviceInfo SingleByDeviceId(string DeviceId)
         {
             // Matches on the ID field, not on Code or SN.
             ISpecification<DeviceInfo> spec = Specification<DeviceInfo>.Create(p => p.ID == DeviceId);
             return Single(spec);
         }

         public List<DeviceInfo> GetListByCodes(string[] codes)
         {
             // Returns devices whose Code is in codes, with no ordering applied.
             ISpecification<DeviceInfo> spec = Specification<DeviceInfo>.Create(p => codes.Contains(p.Code));
             return GetAll(spec);
         }

         public List<DeviceInfo> GetListByIds(string[] ids)
         {
             ISpecification<DeviceInfo> spec = Specification<DeviceInfo>.Create(p => ids.Contains(p.ID));
             return GetAll(spec);
         }

         public List<DeviceInfo> GetListByMetaId(string metaId)
         {
             ISpecification<DeviceInfo> spec = Specification<DeviceInfo>.Create(p => p.MetaId == metaId);
             return GetAll(spec);
         }


         public List<DeviceInfo> PageDeviceList(PageInfo pi, string categroyId, int? status, string kw,string protocal=null,string metaId=null,string location=null)
         {
             // Each filter applies only when its argument is non-null and non-empty, so calling
             // with pi and nothing else pages all devices.
             ISpecification<DeviceInfo> spec = Specification<DeviceInfo>.Create(p => true);
             if (!string.IsNullOrEmpty(categroyId))
             {
                 spec= spec.And(Specification<DeviceInfo>.Create(c => c.DeviceCategoryId == categroyId));
             }
             if (status != null)
             {
                 // The nullable status is compared directly. This branch runs only when status has
                 // a value.
                 spec=spec.And(Specification<DeviceInfo>.Create(c => c.Status == status));
             }
             if (!string.IsNullOrEmpty(kw))
             {
                 // kw searches Code only, as a substring: kw "01" matches codes such as "A01" and
                 // "B012".
                 spec = spec.And(Specification<DeviceInfo>.Create(c => c.Code.Contains(kw)));
             }
             if (!string.IsNullOrEmpty(protocal))
             {
                 // protocal, metaId and location are optional and must match exactly when given.
                 spec = spec.And(Specification<DeviceInfo>.Create(c => c.Protocal == protocal));
             }
             if (!string.IsNullOrEmpty(metaId))
             {
                 spec = spec.And(Specification<DeviceInfo>.Create(c => c.MetaId == metaId));
             }
             if (!string.IsNullOrEmpty(location))
             {
                 spec = spec.And(Specification<DeviceInfo>.Create(c => c.Location == location));
             }
             // The page lists devices by AddTime, newest first.
             return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
         }

         /// <summary>
        /// 获取所有数据
        /// </summary>
        /// <param name="deviceSNList"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<DeviceInfo> GetDeviceList(List<string> deviceSNList, int? status)
        {
            ISpecification<DeviceInfo> spec = Specification<DeviceInfo>.Create(p => true);
            if (status != null)
            {
                spec = spec.And(Specification<DeviceInfo>.Create(c => c.Status == status.Value));
            }
            if (deviceSNList != null && deviceSNList.Count > 0)
            {
                // A null or empty SN list leaves the SN filter off. All devices with the given
                // status, or with any status when status is null, are then returned newest first,
                // and this method never pages.
                spec = spec.And(Specification<DeviceInfo>.Create(c => deviceSNList.Contains(c.SN)));
            }

            return GetAll(spec, o => o.AddTime, SortOrder.Descending);
        }
        
    }
}

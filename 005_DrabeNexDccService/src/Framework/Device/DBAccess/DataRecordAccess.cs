/*
 * Queries collected data records by joining filter specifications with And and handing them to the
 * base class, which returns one record, a page or a full list. Every list method sorts by AddTime
 * descending, so newer records come first. Optional filters all follow one pattern. Each starts
 * from an always-true specification and adds a condition only when its argument is present, so
 * leaving out an argument widens the result instead of emptying it.
 */
using System;
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using System.Linq;

namespace DrabeNex.DccService.Framework.Device.DBAccess
{
    public class DataRecordAccess : BaseAccess<DataRecord>
    {
        public DataRecord GetSingle(string deviceCode, string data1, string data2, string data3)
        {
            // A record matches only when the device code and all three data fields are equal at
            // the same time.
            ISpecification<DataRecord> spec = Specification<DataRecord>.Create(d => d.DeviceCode == deviceCode && d.Data1 == data1 && d.Data2 == data2 && d.Data3 == data3);

            return Single(spec);
        }

        public DataRecordAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// 根据设备code查询临时数据
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="deviceCodes"></param>
        /// <returns></returns>
        public List<DataRecord> GetTagDataList(PageInfo pi,string[] deviceCodes)
        {
            // Because the query starts from an always-true specification, a null or empty
            // deviceCodes array returns a page across all devices.
            ISpecification<DataRecord> spec =  Specification<DataRecord>.Create(p => true);
            if(deviceCodes!=null&&deviceCodes.Length>0){
                spec=spec.And(Specification<DataRecord>.Create(c => deviceCodes.Contains(c.DeviceCode)));
            }

            return GetPage(pi, spec, w => w.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取设备临时数据
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<DataRecord> GetDataRecordList(string deviceCode, DateTime? begin, DateTime? end,int? status)
        {
            // Each argument that is present adds one condition. With every argument null or empty,
            // all records are returned, newest first.
            ISpecification<DataRecord> spec = Specification<DataRecord>.Create(p => true);
            if(status!=null){
                spec= spec.And(Specification<DataRecord>.Create(c => c.Status==status.Value));
            }
            if (!string.IsNullOrEmpty(deviceCode))
            {
                spec = spec.And(Specification<DataRecord>.Create(c => c.DeviceCode == deviceCode));
            }
            if (begin.HasValue)
            {
                // begin is inclusive and end is exclusive. With begin 08:00 and end 09:00, a
                // record at 08:00 is included and one at 09:00 is not, so back-to-back ranges
                // never count a record twice.
                spec = spec.And(Specification<DataRecord>.Create(c => c.AddTime >= begin.Value));
            }
            if (end.HasValue)
            {
                spec = spec.And(Specification<DataRecord>.Create(c => c.AddTime < end.Value));
            }
            // GetAll returns every match without paging, so a wide time range returns every record
            // inside it.
            return GetAll(spec, w => w.AddTime, SortOrder.Descending);
        }

         /// <summary>
        /// 根据设备code查询单个设备数据
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="deviceCode"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<DataRecord> PageDataRecordList(PageInfo pi, string deviceCode,int? status)
        {
            // Uses the same optional status and device filters as GetDataRecordList, without a
            // time range, and pages the result through pi.
            ISpecification<DataRecord> spec = Specification<DataRecord>.Create(p => true);
            if (status != null)
            {
                spec = spec.And(Specification<DataRecord>.Create(c => c.Status == status.Value));
            }
            if (!string.IsNullOrEmpty(deviceCode))
            {
                spec = spec.And(Specification<DataRecord>.Create(c => c.DeviceCode == deviceCode));
            }

            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
        }

        public List<DataRecord> GetRecordList(string deviceCode, DateTime? sTime, DateTime? eTime = null)
        {
            // deviceCode is a comma-separated list: "A,B" becomes ["A","B"] and matches either
            // device. Parts are not trimmed, so "A, B" looks for " B". deviceCode must not be
            // null, because Split is called on it.
            var deviceCodes = deviceCode.Split(',').ToList();
            ISpecification<DataRecord> spec = Specification<DataRecord>.Create(d => deviceCodes.Contains(d.DeviceCode));
            if (sTime != null) 
            {
                // The time window is the same half-open one as in GetDataRecordList: sTime is
                // inclusive and eTime exclusive. eTime defaults to null, which leaves the range
                // open at the top.
                spec = spec.And(Specification<DataRecord>.Create(d => d.AddTime >= sTime.Value));
            }
            if (eTime != null)
            {
                spec = spec.And(Specification<DataRecord>.Create(d => d.AddTime < eTime.Value));
            }


            return GetAll(spec, s => s.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 读取单个设备最新消息
        /// </summary>
        /// <param name="deviceCode"></param>
        /// <returns></returns>
        public DataRecord GetSinleRecord(string deviceCode)
        {
            ISpecification<DataRecord> spec = Specification<DataRecord>.Create(d => deviceCode == d.DeviceCode);

            // Passing a descending AddTime order to Single makes the device's newest record the
            // one returned.
            return Single(spec,s=>s.AddTime,SortOrder.Descending);
        }
    }
}

/*
 * Service operations over stored device data records. They insert RFID reads and other records,
 * update whole records or only their status, delete them, and page or query them by device code,
 * time range or status. They also read the records that belong to a measurement point. Each method
 * opens its own DataRecordAccess, plus a DevicePointTableAccess where needed, on the kernel
 * context from the factory given to the base service, so no state is kept between calls. Point
 * queries first resolve the point by its code, then use its device codes to select records.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Device.DBAccess;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
namespace DrabeNex.DccService.Framework.Device.Services
{
    public class DataRecordService : BaseService
    {
        /// <summary>
        /// Both factories are only handed to BaseService; the methods reach the database through
        /// DBFactory from there.
        /// </summary>
        public DataRecordService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {

        }

        public DataRecord SingleDataRecord(string id)
        {
            var access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }


        #region 读卡记录

        public void AddRfidData(List<DataRecord> records)
        {
            var access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            // Records are inserted one at a time in list order; an empty list inserts nothing.
            foreach (var item in records)
            {
                access.Insert(item, false);
            }

        }
        public void AddRfidData(DataRecord record)
        {
            var access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            access.Insert(record, false);

        }
        #endregion

        #region 数据记录
        public List<DataRecord> GetTagDataList(PageInfo pi, string[] deviceCodes)
        {
            var access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            // Null or empty deviceCodes return an empty list without running a query.
            if (deviceCodes == null || deviceCodes.Length == 0)
            {
                return new List<DataRecord>();
            }
            return access.GetTagDataList(pi, deviceCodes);
        }

        #region UPDATE DEVICE STATUS
        public void AddDataRecord(DataRecord model)
        {
            DataRecordAccess access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            access.Insert(model, false);
        }
        public void UpdateDataRecord(DataRecord model)
        {
            DataRecordAccess access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            // Loads the stored record by model.ID; when none exists the call does nothing and
            // reports nothing.
            var tdata = access.Single(model.ID);
            if (tdata != null)
            {
                // The edited fields and model.CopyTo's update stamps are applied to the loaded
                // record, and that record, not model itself, is written back.
                tdata.DeviceCode = model.DeviceCode;
                tdata.Data1 = model.Data1;
                tdata.Data2 = model.Data2;
                tdata.Data3 = model.Data3;
                tdata.Data4 = model.Data4;
                tdata.Data5 = model.Data5;
                tdata.Data6 = model.Data6;
                tdata.Status = model.Status;
                tdata.HasError = model.HasError;
                tdata.Remark = model.Remark;
                model.CopyTo(tdata, false);
                access.Update(tdata, false);
            }
        }
        public void UpdateDataRecordStatus(string id, int status, EntityBase model)
        {
            DataRecordAccess access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            var tdata = access.Single(id);
            if (tdata != null)
            {
                // Status is set on the loaded record before model.CopyTo runs on it; an unknown id
                // leaves everything untouched.
                tdata.Status = status;
                model.CopyTo(tdata, false);
                access.Update(tdata, false);
            }
        }
        #endregion

        public void DelDataRecord(DataRecord model)
        {
            DataRecordAccess access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            access.Delete(model, false);
        }
        public AnyDTO DelDataRecordById(string id)
        {
            DataRecordAccess access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            // The success result is returned whenever Delete returns, without checking whether a
            // record with that id existed.
            access.Delete(id, false);
            return AnyDTO.Success("删除成功");
        }
        public List<DataRecord> PageDataRecordList(PageInfo pi, string deviceCode, int? status)
        {
            DataRecordAccess access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            return access.PageDataRecordList(pi, deviceCode, status);
        }
        public List<DataRecord> GetDataRecordList(string deviceCode, DateTime? begin, DateTime? end, int? status)
        {
            DataRecordAccess access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetDataRecordList(deviceCode, begin, end, status);
        }
        #endregion


        #region 测点数据

        public List<DataRecord> GetPointList(string devicePointCode, DateTime startTime, DateTime endTime)
        {
            DataRecordAccess access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            DevicePointTableAccess _devicePointTableService = new DevicePointTableAccess(DBFactory.KernelFactory.Value.Context);
            var point = _devicePointTableService.SingleByCode(devicePointCode);
            // A missing point, a locked point or a point with no device codes yields an empty
            // list.
            if (point == null || point.Locked || point.DeviceCodes.Count == 0)
            {
                return new List<DataRecord>();
            }
            // All device codes go to a single query as one comma-joined string, so ["D1","D2"] is
            // sent as "D1,D2".
            return access.GetRecordList(string.Join(',', point.DeviceCodes), startTime, endTime);
        }
        public List<DataRecord> GetPointList(string devicePointCode)
        {
            DataRecordAccess access = new DataRecordAccess(DBFactory.KernelFactory.Value.Context);
            DevicePointTableAccess _devicePointTableService = new DevicePointTableAccess(DBFactory.KernelFactory.Value.Context);
            var list = new List<DataRecord>();
            var point = _devicePointTableService.SingleByCode(devicePointCode);
            if (point == null || point.Locked || point.DeviceCodes.Count == 0)
            {
                return list;
            }
            // Fetches one record per non-blank device code, in the point's code order. Codes for
            // which GetSinleRecord returns null are skipped, so the result can be shorter than
            // DeviceCodes.
            foreach (var code in point.DeviceCodes)
            {
                if (!string.IsNullOrWhiteSpace(code))
                {
                    var d = access.GetSinleRecord(code);
                    if (d != null)
                    {
                        list.Add(d);
                    }
                }
            }
            return list;
        }
        #endregion
    }
}

/*
 * Manages measurement points, each with a name, a code, a locked flag and a list of device codes
 * that DataRecordService uses to select records. Add and Update keep the code unique among points.
 * Update changes only the name, code and lock state; the device code list changes only through
 * UpdateDeviceCodes and DeleteDeviceCodes. Every method opens a fresh DevicePointTableAccess on
 * the kernel context and reports its outcome as an AnyDTO error or success.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Device.DBAccess;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
namespace DrabeNex.DccService.Framework.Device.Services
{
    public class DevicePointTableService : BaseService
    {
        public DevicePointTableService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {

        }
        #region 测点设施表
        /// <summary>
        /// 添加测点设施对象
        /// </summary>
        /// <param name="model"></param>
        public AnyDTO Add(DevicePointTable model)
        {
            DevicePointTableAccess access = new DevicePointTableAccess(DBFactory.KernelFactory.Value.Context);
            // The insert is rejected when any point already uses model.Code.
            var data = access.SingleByCode(model.Code);
            if (data != null)
            {
                return AnyDTO.Error("测点编号已存在");
            }
            access.Insert(model, false);
            return AnyDTO.Success("操作成功");
        }
        /// <summary>
        /// 修改测点设施对象
        /// </summary>
        /// <param name="model"></param>
        public AnyDTO Update(DevicePointTable model)
        {
            DevicePointTableAccess access = new DevicePointTableAccess(DBFactory.KernelFactory.Value.Context);
            var code = access.SingleByCode(model.Code);
            // A point found under the same code is a conflict only when it is a different record,
            // so saving a point with its own unchanged code passes. This check runs before the
            // existence check, so a duplicate code is reported even when model.ID does not exist.
            if (code != null && code.ID != model.ID)
            {
                return AnyDTO.Error("测点编号已存在");
            }
            var data = access.Single(model.ID);
            if (data == null)
            {
                return AnyDTO.Error("记录不存在");
            }
            // Only Name, Code and Locked are copied onto the stored record; its DeviceCodes list
            // is left as stored.
            data.Name = model.Name;
            data.Code = model.Code;
            data.Locked = model.Locked;

            access.Update(data, false);
            return AnyDTO.Success("操作成功");
        }
        /// <summary>
        /// 修改测点设施设备编码
        /// </summary>
        /// <param name="id"></param>
        /// <param name="codes"></param>
        public AnyDTO UpdateDeviceCodes(string id, string codes)
        {
            DevicePointTableAccess access = new DevicePointTableAccess(DBFactory.KernelFactory.Value.Context); var data = access.Single(id);
            if (data == null)
            {
                return AnyDTO.Error("记录不存在");
            }
            // Splits on commas without trimming or filtering and appends the pieces. Distinct then
            // keeps the first occurrence of each code in order, so an existing ["A","B"] with
            // "B,C" becomes ["A","B","C"].
            var list = codes.Split(',').ToList();
            data.DeviceCodes.AddRange(list);
            data.DeviceCodes = data.DeviceCodes.Distinct().ToList();
            access.Update(data, false);
            return AnyDTO.Success("操作成功");
        }
        /// <summary>
        /// 删除测点设施对象
        /// </summary>
        /// <param name="id"></param>
        public AnyDTO Delete(string id)
        {
            DevicePointTableAccess access = new DevicePointTableAccess(DBFactory.KernelFactory.Value.Context);
            // Returns success once Delete returns, without checking that the id existed.
            access.Delete(id, false);
            return AnyDTO.Success("操作成功");
        }

        /// <summary>
        /// 删除测点设施指定测点编码
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="code">编码</param>
        /// <returns></returns>
        public AnyDTO DeleteDeviceCodes(string id, string code)
        {
            DevicePointTableAccess access = new DevicePointTableAccess(DBFactory.KernelFactory.Value.Context); var data = access.Single(id);
            if (data == null)
            {
                return AnyDTO.Error("记录不存在");
            }
            // A blank code clears the whole list. Otherwise only the first matching entry is
            // removed, and a code that is not in the list still leads to a save and a success
            // result.
            if (string.IsNullOrWhiteSpace(code))
            {
                data.DeviceCodes = new List<string>();
            }
            else
            {
                data.DeviceCodes.Remove(code);
            }

            access.Update(data, false);
            return AnyDTO.Success("操作成功");
        }
        /// <summary>
        /// 获取测点设施列表
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="keywords"></param>
        /// <param name="locked"></param>
        /// <returns></returns>
        public List<DevicePointTable> GetList(PageInfo pi, string keywords, bool? locked)
        {
            DevicePointTableAccess access = new DevicePointTableAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetList(pi, keywords, locked);
        }
        /// <summary>
        /// 查询指定ID的实体对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DevicePointTable Single(string id)
        {
            DevicePointTableAccess access = new DevicePointTableAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }
        #endregion
    }
}

/*
 * Point table detail model whose Result starts as a new DevicePointTable.
 */
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Device
{
    public class DevicePointTableInfoModel : BaseModel
    {
        public DevicePointTable Result { get; set; } = new DevicePointTable();
        public DevicePointTableInfoModel()
        {
        }
    }
}

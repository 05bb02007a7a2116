/*
 * Data record detail model whose Result starts as a new DataRecord.
 */
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Device
{
    public class DataRecordInfoModel : BaseModel
    {
        public DataRecord Result { get; set; }
        public DataRecordInfoModel()
        {
            this.Result = new DataRecord();
        }
    }
}

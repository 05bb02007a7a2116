/*
 * One data reading per device code, with up to six raw string values, a status, an error flag and
 * a remark; the constructor starts each record at Status 1 and HasError 2.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Device.DBAccess.Entities
{
    public class DataRecord : EntityBase
    {
        public string DeviceCode { get; set; }

        public string Data1 { get; set; }

        public string Data2 { get; set; }

        public string Data3 { get; set; }

        public string Data4 { get; set; }

        public string Data5 { get; set; }

        public string Data6 { get; set; }

        public int Status { get; set; }

        public int HasError { get; set; }

        public string Remark { get; set; }

        public DataRecord()
        {
            Status = 1;
            HasError = 2;
        }
    }
}

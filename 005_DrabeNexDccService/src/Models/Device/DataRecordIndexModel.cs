/*
 * Data record list model with keyword and status fields and a page of records, each wrapped in VM,
 * with paging normalized into the inherited Pager.
 */
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Device
{
    public class DataRecordIndexModel : ListBaseModel
    {
        public string KW { get; set; }
        /// <summary>
        /// Not set by the constructor, so it is 0 until assigned.
        /// </summary>
        public int Status { get; set; }

        public List<VM<DataRecord>> Results { get; set; }
        public DataRecordIndexModel(int? pageIndex, int? pageSize)
        {
            this.Results = new List<VM<DataRecord>>();
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

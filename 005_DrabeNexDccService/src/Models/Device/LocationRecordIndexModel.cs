/*
 * Location record list model holding a page of records, each wrapped in VM, with normalized paging
 * stored in the inherited Pager.
 */
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Device
{
    public class LocationRecordIndexModel : ListBaseModel
    {
        public List<VM<LocationRecord>> Results { get; set; }
        public LocationRecordIndexModel(int? pageIndex, int? pageSize)
        {
            this.Results = new List<VM<LocationRecord>>();
            // A missing or negative index becomes 1; a size of 0, 1, or above 50 becomes 20.
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

/*
 * Point table list model with a keyword, a lock flag and a page of point tables, each wrapped in
 * VM. Paging is normalized into the inherited Pager with the shared defaults.
 */
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Device
{
    public class DevicePointTableIndexModel : ListBaseModel
    {
        public string Keywords { get; set; }
        /// <summary>
        /// Nullable, so it can hold null as well as true or false.
        /// </summary>
        public bool? Locked { get; set; }

        public List<VM<DevicePointTable>> Results { get; set; }
        public DevicePointTableIndexModel(int? pageIndex, int? pageSize)
        {
            this.Results = new List<VM<DevicePointTable>>();
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

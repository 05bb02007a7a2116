/*
 * Model for binding devices to a point table: it holds the point table, a keyword string and a
 * page of devices, each wrapped in VM. Paging defaults to index 1 and size 20 when the arguments
 * are missing or out of range.
 */
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.Device
{
    public class DevicePointTableBindModel : ListBaseModel
    {
        /// <summary>
        /// Starts as a new DevicePointTable, so it is not null after construction.
        /// </summary>
        public DevicePointTable Model { get; set; } = new DevicePointTable();
        public string Keywords { get; set; }

        public List<VM<DeviceInfo>> Results { get; set; }
        public DevicePointTableBindModel(int? pageIndex, int? pageSize)
        {
            this.Results = new List<VM<DeviceInfo>>();
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

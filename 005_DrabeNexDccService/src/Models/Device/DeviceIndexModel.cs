/*
 * Device list page model holding keyword, status, category and location fields, a page of devices
 * each wrapped in VM, and the categories, metas and installation positions that go with them. The
 * constructor starts every list empty and normalizes paging: a missing or negative index becomes
 * 1, and a size outside 2 to 50 becomes 20.
 */
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;
using System.Text.Json;

namespace DrabeNex.DccService.Models.Device
{
    public class DeviceIndexModel : ListBaseModel
    {
        public string KW { get; set; }
        /// <summary>
        /// Nullable, unlike the int Status on the other device list models, so null is distinct
        /// from 0.
        /// </summary>
        public int? Status { get; set; }
        public string CategoryId { get; set; }
        public string Location { get; set; }

        public List<VM<DeviceInfo>> Results { get; set; }
        public List<DeviceCategory> Categories { get; set; }
        public List<Meta> Metas { get; set; }
        public List<InstallationPosition> Positions { get; set; }
        public DeviceIndexModel(int? pageIndex, int? pageSize)
        {
            this.Results = new List<VM<DeviceInfo>>();
            this.Categories = new List<DeviceCategory>();
            this.Metas = new List<Meta>();
            this.Positions = new List<InstallationPosition>();
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            // For example, page index null with size 100 is stored as page 1 with size 20.
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

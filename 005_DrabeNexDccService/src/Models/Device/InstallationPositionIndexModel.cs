/*
 * Installation position list model with keyword and status fields and a page of positions, each
 * wrapped in VM. The constructor starts the list empty and stores the normalized page index and
 * size in the inherited Pager.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Device
{
    public class InstallationPositionIndexModel : ListBaseModel
    {
        public string KW { get; set; }
        /// <summary>
        /// Not set by the constructor, so it is 0 until assigned.
        /// </summary>
        public int Status { get; set; }

        public List<VM<InstallationPosition>> Results { get; set; }
        public InstallationPositionIndexModel(int? pageIndex, int? pageSize)
        {
            this.Results = new List<VM<InstallationPosition>>();
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

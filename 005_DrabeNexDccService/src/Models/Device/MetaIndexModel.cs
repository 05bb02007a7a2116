/*
 * Meta tag list page model: the keyword, parent and status filters, the breadcrumb of the chosen
 * parent from the top down, and a page of metas, each wrapped in VM. Paging is normalized into the
 * inherited Pager with the shared defaults.
 */
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Device
{
    public class MetaIndexModel : ListBaseModel
    {
        public string? Keywords { get; set; }
        /// <summary>
        /// "root" stands for the top level.
        /// </summary>
        public string? ParentId { get; set; }
        public int? Status { get; set; }

        public List<Meta> Parents { get; set; }
        public List<VM<Meta>> Results { get; set; }
        public MetaIndexModel(int? pageIndex, int? pageSize)
        {
            this.Parents = new List<Meta>();
            this.Results = new List<VM<Meta>>();
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

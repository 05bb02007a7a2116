/*
 * Models for the kernel configuration pages: a keyword-filtered, paged list of KernelConfig
 * entries, and a single-entry model.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class KernelIndexModel : ListBaseModel
    {
        public List<KernelConfig> Results { get; set; } = [];

        public string? Keyword { get; set; }
        public KernelIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            this.Keyword = kw;
            pageIndex = (pageIndex == null || pageIndex < 1) ? 1 : pageIndex;
            // A missing or negative index becomes 1; a size outside 2 to 50 becomes 20.
            pageSize = (pageSize == null || pageSize < 2 || pageSize > 50) ? 20 : pageSize;
            Pager.PageIndex = pageIndex.Value;
            Pager.PageSize = pageSize.Value;
        }
    }

    /// <summary>
    /// Derives from BaseModel rather than ListBaseModel, so it has no Pager; it holds one
    /// KernelConfig, created empty.
    /// </summary>
    public class KernelVMIndexModel : BaseModel
    {    
        public KernelConfig Result { get; set; }
        public KernelVMIndexModel()
        {
            Result = new KernelConfig();
        }
    }
}

/*
 * Models for the dictionary page: a filtered, paged list of Sys_Parameters entries, and a form
 * model holding one entry.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class DictIndexModel : ListBaseModel
    {
        public List<Sys_Parameters> Results { get; set; } = [];

        public string? Keyword { get; set; }
        public DictIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            this.Keyword = kw;
            // Index and size are clamped before being copied into Pager: for example (-1, 100)
            // becomes page 1 with size 20.
            pageIndex = (pageIndex == null || pageIndex < 1) ? 1 : pageIndex;
            pageSize = (pageSize == null || pageSize < 2 || pageSize > 50) ? 20 : pageSize;
            Pager.PageIndex = pageIndex.Value;
            Pager.PageSize = pageSize.Value;
        }
    }

    public class DictInfoModel : ListBaseModel
    {
        public Sys_Parameters Result { get; set; } 
        public DictInfoModel()
        {
            // Created empty so a new-entry form binds without null checks.
            Result = new Sys_Parameters();
        }

    }
}

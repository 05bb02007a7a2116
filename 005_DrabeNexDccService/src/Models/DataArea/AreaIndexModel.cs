/*
 * Region page models: the region tree (every region, the data areas, and tree nodes linked by area
 * code) and the paged region list.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.DataArea
{
    public class AreaIndexModel : BaseModel
    {
        public List<ActualArea> Results { get; set; } = new List<ActualArea>();
        public List<LogicalDataArea> DataAreas { get; set; } = new List<LogicalDataArea>();
        public List<JSTreeNode> AreaNodes { get; set; } = new List<JSTreeNode>();
    }

    /// <summary>
    /// 地区树节点
    /// </summary>
    public class TreeNode : JSTreeNode
    {
    }

    public class ActualAreaListModel : ListBaseModel
    {
        public string Keyword { get; set; }
        public List<VM<ActualArea>> Results { get; set; } = new List<VM<ActualArea>>();

        public ActualAreaListModel(string? kw, int? pageIndex, int? pageSize)
        {
            this.Keyword = kw;
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;
            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}

/*
 * Message template list model with a query keyword and a template list that starts empty. The page
 * index falls back to 1 when missing or negative, and the page size falls back to 20 when missing
 * or outside 2 to 50.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.Models.HMessage
{
    public class MessageTemplateIndexModel : ListBaseModel
    {
        public string Keyword { get; set; } // 查询关键词

        public List<MessageTemplate> Results { get; set; }
        public MessageTemplateIndexModel(string kw, int? pageIndex, int? pageSize)
        {
            this.Keyword = kw;
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
            // Results is created only after the paging values are stored.
            this.Results = new List<MessageTemplate>();
        }
    }
}

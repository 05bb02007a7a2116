/*
 * Base for paged list page models. Pager starts at page 1 with size 10, and derived constructors
 * run after this one, so their clamped values replace those defaults.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Models
{
    /// <summary>
    /// 列表基类
    /// </summary>
    public class ListBaseModel : BaseModel
    {
        public PageInfo Pager { get; set; }
        public ListBaseModel() {
            Pager = new PageInfo();
            Pager.PageIndex = 1;
            Pager.PageSize = 10;
        }
    }
}

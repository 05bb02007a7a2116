using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;
/// <summary>
/// 所有列表的输入基类
/// </summary>
public class ListBaseModel : BaseModel
{
    /// <summary>
    /// 分页对象
    /// </summary>
    public PageInfo Pager { get; set; } = new PageInfo { PageIndex = 1, PageSize = 20 };
}

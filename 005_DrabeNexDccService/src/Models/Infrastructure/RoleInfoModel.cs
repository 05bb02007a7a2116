/*
 * Gathers what the role detail page shows: the role, its users, a menu tree, map resources and
 * logical data areas. The constructor gives Result a new Sys_Role and every collection an empty
 * list, so a view can iterate them before anything is loaded. ZTreeNodeJson turns the menu tree
 * into JSON for the browser.
 */
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Infrastructure
{
    public class RoleInfoModel : ListBaseModel
    {
        public Sys_Role Result { get; set; }

        public List<Sys_User> RoleUsers { get; set; }
        public List<JSTreeNode> MenuTreeList { get; set; }
        public List<MapResource> MapResources { get; set; }
        public List<LogicalDataArea> LogicalDataAreas { get; set; }
        public RoleInfoModel()
        {
            this.Result = new Sys_Role();
            this.RoleUsers = new List<Sys_User>();
            this.MenuTreeList = new List<JSTreeNode>();

            this.LogicalDataAreas = new List<LogicalDataArea>();
            this.MapResources = new List<MapResource>();
        }

        public string ZTreeNodeJson()
        {
            // Passes an empty list instead when MenuTreeList was set to null after construction.
            return JsonHelper.ToJson(this.MenuTreeList ?? new List<JSTreeNode>());
        }
    }

    /// <summary>
    /// Describes one area, controller and action triple with its display text; any of the four
    /// values may be null.
    /// </summary>
    public class MapResource
    {
        /// <summary>
        /// 区域名称
        /// </summary>
        public string? Area { get; set; }

        /// <summary>
        /// 数据控制器
        /// </summary>
        public string? Controller { get; set; }
        /// <summary>
        /// 函数名称
        /// </summary>
        public string? Action { get; set; }
        /// <summary>
        /// 资源显示名称
        /// </summary>
        public string? Text { get; set; }
    }
}

/*
 * Stores one platform menu entry, together with MenuPlace, the string constants written into
 * MenuType. The two constructors differ in the IsSystem value they set, so the constructor used
 * decides whether a record counts as a system menu.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

[Serializable]
public class Sys_Menu : EntityBase
{

    public string MenuParentId { get; set; } = string.Empty;
    public string MenuName { get; set; } = string.Empty;
    /// <summary>
    /// 分组资源
    /// </summary>
    public string Group { get; set; } = string.Empty;
    /// <summary>
    /// 分组图标
    /// </summary>
    public string GroupIcon { get; set; } = string.Empty;
    public string MenuUrl { get; set; } = string.Empty;
    public string FilterUrl { get; set; } = string.Empty;
    /// <summary>
    /// 菜单排列序号
    ///</summary>
    public int MenuOrder { get; set; }
    /// <summary>
    /// 菜单图标
    ///</summary>
    public string MenuIcon { get; set; }
    /// <summary>
    /// 是否可见
    ///</summary>
    public int IsVisible { get; set; }
    public string PrivateKey { get; set; } = string.Empty;
    public string PublicKey { get; set; } = string.Empty;
    /// <summary>
    /// 菜单类型
    ///</summary>
    public string MenuType { get; set; } = string.Empty;
    /// <summary>
    /// 是否为叶子节点
    /// 作废
    ///</summary>
    public int? IsLeaf { get; set; }
    /// <summary>
    /// 菜单标题
    ///</summary>
    public string MenuTitle { get; set; } = string.Empty;
    /// <summary>
    /// 目标Target
    ///</summary>
    public string Target { get; set; } = string.Empty;
    /// <summary>
    /// 菜单图标样式
    /// 1：Font Awsome 图标
    /// 2：element-ui 图标
    ///</summary>
    public short? IconType { get; set; }
    /// <summary>
    /// 菜单后是否空出
    ///</summary>
    public int IsDivider { get; set; }
    /// <summary>
    /// 菜单是否是系统菜单
    /// 1-系统菜单，这种菜单将不允许被删除，否则系统将无法进入后台管理
    /// 2-其他菜单
    /// </summary>
    public int IsSystem { get; set; }
    /// <summary>
    /// Used for loaded or blank records: it sets IsSystem 1, Target "_self", order 99, visible 1
    /// and divider 2. MenuIcon and IconType have no initializer and stay null.
    /// </summary>
    public Sys_Menu()
    {
        MenuOrder = 99;
        IsVisible = 1;
        IsDivider = 2;
        IsSystem = 1;
        Target = "_self";
    }
    /// <param name="type">菜单展示位置：logic=未定义（需要CoApp中设置），office=左侧边栏 business=顶部</param>
    /// <param name="group">分组无需特意设置，请让Sys_MenuAccess执行</param>
    public Sys_Menu(string name, string title, string url, string icon, string pid = "", string type = MenuPlace.Left, string filterUrl = "", int isDivider = 2, int order = 99, string group = "", string groupIcon = "")
    {
        // Seeding path: stamps "sysinit" and the local time, sets IconType to 1, and sets IsSystem
        // to 2, the opposite of the parameterless constructor.
        this.AddTime = DateTime.Now;
        this.AddId = "sysinit";
        this.AddName = "sysinit";
        this.MenuName = name;
        // An explicit null pid overrides the empty-string initializer, so parent ids may be either
        // empty or null.
        this.MenuParentId = pid;
        this.MenuTitle = title;
        this.Target = "_self";
        this.FilterUrl = filterUrl;
        this.IconType = 1;
        this.IsDivider = isDivider;
        this.IsSystem = 2;
        this.IsVisible = 1;
        this.MenuIcon = icon;
        this.MenuOrder = order;
        // Defaults to MenuPlace.Left, which is stored as the literal "office".
        this.MenuType = type;
        this.MenuUrl = url;
        this.Group = group;
        this.GroupIcon = groupIcon;
    }
}
/// <summary>
/// The values are const, so they are compiled into calling code and already stored in records.
/// Changing a value needs a rebuild of dependent code and leaves existing MenuType data holding the
/// old string.
/// </summary>
public class MenuPlace
{
    /// <summary>
    /// 菜单类型：
    /// 顶部菜单
    /// </summary>
    public const string Top = "business";
    /// <summary>
    /// 菜单类型：
    /// 左侧菜单
    /// </summary>
    public const string Left = "office";
    /// <summary>
    /// 菜单类型：
    /// 未定义
    /// </summary>
    public const string Undefined = "logic";
}

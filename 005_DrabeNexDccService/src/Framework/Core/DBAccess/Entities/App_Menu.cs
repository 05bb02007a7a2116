/*
 * Stores one menu entry of an application, linked to its app by AppId and to a parent entry by
 * MenuParentId. The two constructors leave different defaults, so the constructor used decides
 * what a saved record contains.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;

namespace DrabeNex.DccService.Framework.Core.DBAccess.Entities;

[Serializable]
public class App_Menu : EntityBase
{
    /// <summary>
    /// Used when a record is built field by field. MenuParentId becomes empty rather than null,
    /// while AppId, MenuType, IconType and Target stay null.
    /// </summary>
    public App_Menu()
    {
        MenuOrder = 99;
        IsVisible = 1;
        IsDivider = 2;
        MenuParentId = string.Empty;
    }

    /// <summary>
    /// Seeding constructor that stamps "sysinit" and the local time. The type defaults to
    /// MenuPlace.Left, whose value is "office", and IconType is always set to 1.
    /// </summary>
    public App_Menu(string appId, string name, string title, string url, string icon, string pid = "", string type = MenuPlace.Left, string filterUrl = "", int isDivider = 2, int order = 99)
    {
        AppId = appId;
        AddTime = DateTime.Now;
        AddId = "sysinit";
        AddName = "sysinit";
        MenuName = name;
        // An explicit null pid is stored as null, unlike the empty-string default, so both empty
        // and null parent ids can reach the store.
        MenuParentId = pid;
        MenuTitle = title;
        FilterUrl = filterUrl;
        IconType = 1;
        IsDivider = isDivider;
        IsVisible = 1;
        MenuIcon = icon;
        MenuOrder = order;
        MenuType = type;
        MenuUrl = url;
    }
    /// <summary>
    ///应用Id
    ///</summary>
    public string AppId { set; get; }


    /// <summary>
    /// 菜单父级
    ///</summary>
    public virtual string MenuParentId
    {
        set; get;
    }


    /// <summary>
    /// 菜单排列序号
    ///</summary>
    public virtual int MenuOrder
    {
        set; get;
    }


    /// <summary>
    /// 菜单名称
    ///</summary>
    public virtual string MenuName
    {
        set; get;
    }


    /// <summary>
    /// 菜单访问路径
    ///</summary>
    public virtual string MenuUrl
    {
        set; get;
    }


    /// <summary>
    /// 目标Target
    ///</summary>
    public virtual string Target
    {
        // Neither constructor sets Target, so it stays null unless a caller assigns it.
        set; get;
    }


    /// <summary>
    /// 菜单图标
    ///</summary>
    public virtual string MenuIcon
    {
        set; get;
    }

    /// <summary>
    /// 是否可见
    ///</summary>
    public virtual int IsVisible
    {
        set; get;
    }


    /// <summary>
    /// 是否为叶子节点
    /// 作废
    ///</summary>
    public virtual int? IsLeaf
    {
        set; get;
    }

    /// <summary>
    /// 弹出菜单基于URL的条件过滤
    ///</summary>
    public virtual string FilterUrl
    {
        set; get;
    }

    /// <summary>
    /// 菜单展示的位置
    /// leftMenu = 左侧菜单 = Office
    /// topMenu = 顶部菜单 = Business
    ///</summary>
    public virtual string MenuType
    {
        set; get;
    }

    /// <summary>
    /// 菜单标题
    ///</summary>
    public virtual string MenuTitle
    {
        set; get;
    }


    /// <summary>
    /// 菜单图标样式
    /// 1：Font Awsome 图标
    /// 2：element-ui 图标
    ///</summary>
    public virtual short? IconType
    {
        set; get;
    }

    /// <summary>
    /// 菜单后是否空出
    ///</summary>
    public int IsDivider { set; get; }
}

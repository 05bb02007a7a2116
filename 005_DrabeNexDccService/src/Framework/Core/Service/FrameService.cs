/*
 * Menu, parameter-dictionary and notice operations for the back office, each opening a fresh
 * access object over the kernel database context from DBFactory.KernelFactory and then reading,
 * inserting, updating or deleting records through it. Queries return entities or lists directly,
 * while writes return AnyDTO results built by OutSuccess, OutError or AnyDTO itself. Updates
 * follow one pattern: load the stored record by key, copy only selected fields from the incoming
 * model, call RenderEBUI with the stored record and the model, then save. Fields that are not
 * copied keep their stored values. Menus form a tree through MenuParentId, and AddMenu keeps a
 * parent's IsLeaf flag in step when a child is added.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccService.Framework.Core.Service
{
    /// <summary>
    /// 框架核心业务类
    /// </summary>
    public class FrameService : BaseService
    {
        /// <summary>
        /// Both factories go straight to BaseService and this class declares no fields of its own,
        /// so every method reaches storage through the inherited DBFactory.
        /// </summary>
        public FrameService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached,dbFactory)
        {
        }

        #region 系统菜单功能模块
        /// <summary>
        /// 查询系统功能菜单
        /// </summary>
        /// <returns></returns>
        public List<Sys_Menu> GetMenus()
        {
            // Each call builds its own SysMenuAccess over the kernel context, so no access object
            // is shared between methods. GetAll loads every menu and the hide filter then runs in
            // memory, so any IsVisible value other than ResourceStatus.Hide passes.
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            //过滤隐藏的菜单
            return menuAccess.GetAll().Where(w => w.IsVisible != (int)ResourceStatus.Hide).ToList() ;
        }
        /// <summary>
        /// 查询用户相应的功能菜单
        /// </summary>
        /// <returns></returns>
        public List<Sys_Menu> GetUserMenus(string userId,List<string> authResIds)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            // A menu is returned only when its ID is in authResIds and it is not hidden.
            // authResIds must not be null, and an empty list yields an empty result. Contains is a
            // linear search per menu, so the cost grows with the number of menus times the number
            // of granted ids.
            return menuAccess.GetAll().Where(o => authResIds.Contains(o.ID) && o.IsVisible != (int)ResourceStatus.Hide).ToList();
        }
        /// <summary>
        /// 获取功能菜单信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Sys_Menu SingleMenu(string id)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            return menuAccess.Single(id);
        }
        /// <summary>
        /// 获取功能菜单信息
        /// </summary>
        /// <param name="menuName"></param>
        /// <returns></returns>
        public Sys_Menu SingleMenuByName(string menuName)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            // The lookup is by MenuName, which AddMenu also uses as the record ID.
            return menuAccess.SingleByMenuName(menuName);
        }
        /// <summary>
        /// 增加功能菜单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="changeVisible"></param>
        /// <returns></returns>
        public AnyDTO<Sys_Menu> AddMenu(Sys_Menu model, bool changeVisible = true)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);

            // MenuName acts as the natural key here. If a menu with that name already exists,
            // nothing is inserted and the stored record is returned instead.
            var sysRes = menuAccess.SingleByMenuName(model.MenuName);
            if (sysRes != null)
            {
                // With changeVisible true, the existing record is forced to Show and takes its
                // title, order, url, icon, type, parent and group fields from the model. With
                // false, it is returned unchanged and still reported as a success. Neither branch
                // touches the IsLeaf flag of any parent.
                if (changeVisible)
                {
                    sysRes.IsVisible = (int)ResourceStatus.Show;
                    sysRes.MenuTitle = model.MenuTitle;
                    sysRes.MenuOrder = model.MenuOrder;
                    sysRes.MenuUrl = model.MenuUrl;
                    sysRes.MenuIcon = model.MenuIcon;
                    sysRes.MenuType = model.MenuType;
                    sysRes.MenuParentId = model.MenuParentId;
                    sysRes.Group = model.Group;
                    sysRes.GroupIcon = model.GroupIcon;
                    menuAccess.Update(sysRes, false);
                }
                return OutSuccess("更新成功", sysRes);
            }
            // pRes stays non-null only when the parent exists and is still a leaf, because only
            // then must the parent be saved again as a branch after the insert.
            Sys_Menu pRes = null;
            if (!string.IsNullOrEmpty(model.MenuParentId))
            {
                //父节点
                pRes = menuAccess.Single(model.MenuParentId);
                //处理变更
                if (pRes != null)
                {
                    // Example: a parent stored with IsLeaf equal to ResourceStatus.IsLeaf is
                    // flipped to IsBranch. A parent that is already a branch needs no write, so
                    // pRes is cleared and the later Update is skipped.
                    if (pRes.IsLeaf == (int)ResourceStatus.IsLeaf)
                    {
                        pRes.IsLeaf = (int)ResourceStatus.IsBranch;
                    }
                    else
                    {
                        pRes = null;
                    }
                }
            }

            // A new menu always starts as a leaf, and its ID is set to MenuName, so ID and name
            // agree for menus created here. CopyMenu, by contrast, gives copies a Guid ID.
            model.IsLeaf = (int)ResourceStatus.IsLeaf;
            model.ID = model.MenuName;
            // The child is inserted first, and the parent is written only afterwards and only when
            // its flag changed.
            menuAccess.Insert(model, false);
            if (pRes != null)
            {
                menuAccess.Update(pRes, false);
            }

            return OutSuccess("新增成功", model);
        }
        /// <summary>
        /// 更新功能菜单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<Sys_Menu> UpdateMenu(Sys_Menu model)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            // Only display fields are copied. MenuUrl, FilterUrl, the keys, MenuParentId and
            // IsLeaf keep their stored values; UpdateMenuAction, UpdateMenuAuthKey and MoveMenu
            // change those. Changing MenuName here leaves ID as it was, so ID and name can stop
            // matching.
            var sysRes = menuAccess.Single(model.ID);
            if (sysRes != null)
            {
                sysRes.MenuIcon = model.MenuIcon;
                sysRes.MenuName = model.MenuName;
                sysRes.Group = model.Group;
                sysRes.GroupIcon = model.GroupIcon;
                sysRes.MenuOrder = model.MenuOrder;
                sysRes.IconType = model.IconType;
                sysRes.MenuTitle = model.MenuTitle;
                sysRes.MenuType = model.MenuType;
                sysRes.IsDivider = model.IsDivider;
                sysRes.IsSystem = model.IsSystem;
                sysRes.Target = model.Target;
                sysRes.IsVisible = model.IsVisible;
                RenderEBUI(sysRes, model);

                menuAccess.Update(sysRes, false);
                return OutSuccess("更新成功", sysRes);
            }
            // The error result carries no entity and is returned when model.ID matches no stored
            // menu.
            return OutError<Sys_Menu>("记录不存在，或者已被删除");
        }
        /// <summary>
        /// Any int is stored as IsVisible. Only the value of ResourceStatus.Hide makes GetMenus and
        /// GetUserMenus skip the record.
        /// </summary>
        public AnyDTO<Sys_Menu> SetMenuVisible(string id, int visible,EntityBase model)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            var sysRes = menuAccess.Single(id);
            if (sysRes != null)
            {
                sysRes.IsVisible =visible;
                RenderEBUI(sysRes, model);

                menuAccess.Update(sysRes, false);
                return OutSuccess("更新成功", sysRes);
            }
            return OutError<Sys_Menu>("记录不存在，或者已被删除");
        }
        /// <summary>
        /// model is optional, and RenderEBUI runs only when it is given. UpdateTime is always
        /// stamped with local DateTime.Now, even when model is null.
        /// </summary>
        public AnyDTO<Sys_Menu> SetMenuVisibleByMenuName(string name, int visible, EntityBase model=null)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            var sysRes = menuAccess.SingleByMenuName(name);
            if (sysRes != null)
            {
                sysRes.IsVisible = visible;
                if (model != null)
                {
                    RenderEBUI(sysRes, model);
                }
                sysRes.UpdateTime = DateTime.Now;
                menuAccess.Update(sysRes, false);
                return OutSuccess("更新成功", sysRes);
            }
            return OutError<Sys_Menu>("记录不存在，或者已被删除");
        }
        /// <summary>
        /// Only the routing fields MenuUrl and FilterUrl change, so display settings edited by
        /// UpdateMenu are kept.
        /// </summary>
        public AnyDTO<Sys_Menu> UpdateMenuAction(Sys_Menu model)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            var sysRes = menuAccess.Single(model.ID);
            if (sysRes != null)
            {
                sysRes.MenuUrl = model.MenuUrl;
                sysRes.FilterUrl = model.FilterUrl;
                RenderEBUI(sysRes, model);

                menuAccess.Update(sysRes, false);
                return OutSuccess("更新成功", sysRes);
            }
            return OutError<Sys_Menu>("记录不存在，或者已被删除");
        }
        /// <summary>
        /// PublicKey and PrivateKey are stored exactly as given, with no format or pairing check in
        /// this method.
        /// </summary>
        public AnyDTO<Sys_Menu> UpdateMenuAuthKey(Sys_Menu model)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            var sysRes = menuAccess.Single(model.ID);
            if (sysRes != null)
            {
                sysRes.PublicKey= model.PublicKey;
                sysRes.PrivateKey = model.PrivateKey;
                RenderEBUI(sysRes, model);

                menuAccess.Update(sysRes, false);
                return OutSuccess("更新成功", sysRes);
            }
            return OutError<Sys_Menu>("记录不存在，或者已被删除");
        }
        /// <summary>
        /// 复制菜单
        /// </summary>
        /// <param name="objId"></param>
        /// <returns></returns>
        public AnyDTO<Sys_Menu> CopyMenu(string objId)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            var sysRes = menuAccess.Single(objId);
            if (sysRes != null)
            {
                // The loaded entity itself is changed and inserted as a new record. It gets a
                // fresh Guid string as ID plus the name suffix, and it keeps every other field,
                // including parent, IsLeaf and visibility. Child menus are not copied. Copying a
                // copy appends the suffix again, for example A becomes A[复制] and then A[复制][复制].
                sysRes.ID = Guid.NewGuid().ToString();
                sysRes.MenuName = sysRes.MenuName + "[复制]";
                menuAccess.Insert(sysRes, false);
                return OutSuccess("新增成功", sysRes);
            }
            return OutError<Sys_Menu>("记录不存在，或者已被删除");
        }
        /// <summary>
        /// 移动菜单
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="targetResId"></param>
        /// <returns></returns>
        public AnyDTO MoveMenu(string resId, string targetResId)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            var sysResA = menuAccess.Single(resId);
            var sysResB = string.IsNullOrEmpty(targetResId) ? sysResA : menuAccess.Single(targetResId);
            if (sysResA != null && sysResB != null)
            {
                // Only MenuParentId of the record at resId is rewritten, to targetResId as given.
                // The IsLeaf flags of the old and new parents are not adjusted.
                sysResA.MenuParentId = targetResId;
                menuAccess.Update(sysResA, false);
                return OutSuccess("更新成功");
            }
            return OutError("记录不存在，或者已被删除");
        }
        /// <summary>
        /// 删除功能菜单
        /// </summary>
        /// <param name="id"></param>
        public AnyDTO DeleteMenu(string id)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            // List is called with id in its parent position, as in GetMenuList, and with an empty
            // name. Any result blocks the delete, so every child must be removed before its
            // parent.
            if (menuAccess.List(id, string.Empty).Count > 0)
            {
                return OutError("活动状态的不允许删除");
            }
            // Delete takes the id directly, without loading the record first. The former parent's
            // IsLeaf flag is left as it is.
            menuAccess.Delete(id, false);
            return OutSuccess("删除成功");
        }
        /// <summary>
        /// 删除功能菜单
        /// </summary>
        /// <param name="name"></param>
        public AnyDTO DeleteMenuByName(string name)
        {
            var menuAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            var sysRes = menuAccess.SingleByMenuName(name);
            // A missing name still yields success, so repeating the call is harmless.
            if (sysRes != null)
            {
                menuAccess.Delete(sysRes, false);
            }
            
            return OutSuccess("删除成功");
        }

        /// <summary>
        /// 获取功能菜单
        /// </summary>
        /// <param name="parentID"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public List<Sys_Menu> GetMenuList(string parentID, string name)
        {
            var primaryValhallaAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            // Both filters go unchanged to SysMenuAccess.List, the same call DeleteMenu uses to
            // look for children.
            return primaryValhallaAccess.List(parentID, name);
        }

        /// <summary>
        /// 获取升序的菜单列表
        /// </summary>
        /// <returns></returns>
        public List<Sys_Menu> GetMenuAscendingList()
        {
            var access = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            // The ordering is defined entirely by SysMenuAccess.GetMenuAscendingList.
            return access.GetMenuAscendingList();
        }

        /// <summary>
        /// 获取功能菜单
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="name"></param>
        /// <param name="pi"></param>
        /// <returns></returns>
        public List<Sys_Menu> PageMenus(string parentId, string name, PageInfo pi)
        {
            var primaryValhallaAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            // The arguments are reordered here: the access layer takes the PageInfo first, then
            // parentId and name.
            return primaryValhallaAccess.PageMenus(pi, parentId, name);
        }
        /// <summary>
        /// 获取功能菜单
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pi"></param>
        /// <returns></returns>
        public List<Sys_Menu> PageRootMenus(string name, PageInfo pi)
        {
            var primaryValhallaAccess = new SysMenuAccess(DBFactory.KernelFactory.Value.Context);
            // Unlike PageMenus, no parent id is passed, and root selection is left to the access
            // layer.
            return primaryValhallaAccess.PageRootMenus(pi, name);
        }

        #endregion
        #region 参数字典维护
        #region 系统参数字典表
        /// <summary>
        /// 增加参数
        /// </summary>
        public AnyDTO<Sys_Parameters> AddParameters(Sys_Parameters model)
        {
            ParametersAccess access = new ParametersAccess(DBFactory.KernelFactory.Value.Context);
            // Tag must be unique. The model is inserted only when no parameter with that Tag
            // exists; otherwise an error result is returned and nothing is written.
            if (access.SingleByTag(model.Tag) == null)
            {
                access.Insert(model, false);
                return AnyDTO < Sys_Parameters >.Success("新增成功", model);
            }
            return OutError<Sys_Parameters>("新增成功");
        }

        /// <summary>
        /// 更新参数
        /// </summary>
        /// <param name="model"></param>
        /// <param name="updateParameter"></param>
        public AnyDTO<Sys_Parameters> UpdateParameters(Sys_Parameters model, bool updateParameter = false)
        {
            // Text is always copied, but the Parameters payload is replaced only when
            // updateParameter is true. A call with the default value therefore changes the label
            // and keeps the stored values. Tag and Status are never touched here; ChangeDictStatus
            // changes Status.
            var access = new ParametersAccess(DBFactory.KernelFactory.Value.Context);
            var sysPar = access.Single(model.ID);
            if (sysPar != null)
            {
                sysPar.Text = model.Text;
                if (updateParameter)
                {
                    sysPar.Parameters = model.Parameters;
                }
                RenderEBUI(sysPar, model);
                access.Update(sysPar, false);
                return OutSuccess("更新成功", sysPar);
            }
            return OutError<Sys_Parameters>("记录不存在，或者已被删除");
        }

        /// <summary>
        /// 删除参数信息
        /// </summary>
        /// <param name="ids"></param>
        public AnyDTO DeleteParameters(string ids)
        {
            var primaryValhallaAccess = new ParametersAccess(DBFactory.KernelFactory.Value.Context);
            // ids goes straight to Delete without an existence check, and the result is always a
            // success with no payload.
            primaryValhallaAccess.Delete(ids, false);
            return AnyDTO.Success("删除成功", (object)null);
        }

        /// <summary>
        /// 按Id查询参数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Sys_Parameters SingleParameters(string id)
        {
            var access = new ParametersAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }

        /// <summary>
        ///搜索列表字典参数
        /// </summary>
        /// <returns></returns>
        public List<Sys_Parameters> ListParameters()
        {
            var access = new ParametersAccess(DBFactory.KernelFactory.Value.Context);
            // Every parameter is returned, whatever its Status value.
            return access.GetAll();
        }

        /// <summary>
        /// 搜索列表字典参数
        /// </summary>
        /// <param name="pi">搜索的条件以及分页</param>
        /// <param name="kw">查询的关键字</param>
        /// <returns></returns>
        public List<Sys_Parameters> PageParameters(PageInfo pi, string kw)
        {
            var access = new ParametersAccess(DBFactory.KernelFactory.Value.Context);
            // kw and the paging state in pi are handed to PageSysParameters, with pi first.
            return access.PageSysParameters(pi, kw);
        }
        #endregion

        /// <summary>
        /// 变更数据字典状态
        /// </summary>
        public AnyDTO<Sys_Parameters> ChangeDictStatus(string id, int status, EntityBase model)
        {
            var primaryValhallaAccess = new ParametersAccess(DBFactory.KernelFactory.Value.Context);
            // Status takes the caller's int without a range check. RenderEBUI then receives the
            // separate model argument rather than a full parameter record.
            var sysPar = primaryValhallaAccess.Single(id);
            if (sysPar != null)
            {
                sysPar.Status = status;
                RenderEBUI(sysPar, model);

                primaryValhallaAccess.Update(sysPar, false);
                return OutSuccess("更新成功", sysPar);
            }
            return OutError<Sys_Parameters>("记录不存在，或者已被删除");
        }
        #endregion


        #region 通知公告模块
        /// <summary>
        /// 增加公告
        /// </summary>
        public AnyDTO<Sys_Notice> AddNotice(Sys_Notice model)
        {
            NoticeAccess access = new NoticeAccess(DBFactory.KernelFactory.Value.Context);

            // No duplicate check is made, unlike AddParameters and AddMenu, and the model is
            // stored as received.
            access.Insert(model, false);
            return OutSuccess("新增成功", model);
        }

        /// <summary>
        /// 更新公告
        /// </summary>
        public AnyDTO<Sys_Notice> UpdateNotice(Sys_Notice model)
        {
            var access = new NoticeAccess(DBFactory.KernelFactory.Value.Context);
            // Besides these content fields, IsPublished can also be changed alone through
            // ChangeNoticePublish. Fields not listed, such as the key, keep their stored values.
            var obj = access.Single(model.ID);
            if (obj != null)
            {
                obj.Description = model.Description;
                obj.Title = model.Title;
                obj.Tags = model.Tags;
                obj.DocNumber = model.DocNumber;
                obj.DocType = model.DocType;
                obj.Urgent = model.Urgent;
                obj.IsArchive = model.IsArchive;
                obj.IsPublished = model.IsPublished;
                obj.SecurityLevel = model.SecurityLevel;
                RenderEBUI(obj, model);
                access.Update(obj, false);
                return OutSuccess("更新成功", obj);
            }
            return OutError<Sys_Notice>("记录不存在，或者已被删除");
        }

        /// <summary>
        /// 按Id查询公告
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Sys_Notice SingleNotice(string id)
        {
            var access = new NoticeAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }
        /// <summary>
        /// 搜索公告列表
        /// </summary>
        /// <returns></returns>
        public List<Sys_Notice> GetNoticeList(int? docType, int? emergency, int? ispublished, int? isarchive, string keyword)
        {
            var access = new NoticeAccess(DBFactory.KernelFactory.Value.Context);
            // The four nullable filters and the keyword are passed through unchanged and in the
            // same order.
            return access.List(docType, emergency, ispublished, isarchive, keyword);
        }

        /// <summary>
        /// 分页搜索公告列表
        /// </summary>
        /// <param name="keyword">查询的关键字</param>
        /// <param name="pi">搜索的条件以及分页</param>
        /// <returns></returns>
        public List<Sys_Notice> PageNoticeList(int? docType, int? emergency, int? ispublished, int? isarchive, string keyword, PageInfo pi)
        {
            var access = new NoticeAccess(DBFactory.KernelFactory.Value.Context);
            // pi comes last here, whereas the menu and parameter paging calls pass it first.
            return access.PageNotices(docType, emergency, ispublished, isarchive, keyword, pi);
        }

        /// <summary>
        /// 公示/取消公示
        /// </summary>
        public AnyDTO ChangeNoticePublish(string id, int status, EntityBase model)
        {
            var access = new NoticeAccess(DBFactory.KernelFactory.Value.Context);
            var obj = access.Single(id);
            if (obj != null)
            {
                // Any int is stored as IsPublished. Unlike the other updates, the success result
                // carries no entity.
                obj.IsPublished = status;
                RenderEBUI(obj, model);

                access.Update(obj, false);
                return AnyDTO.Success("更新成功", (object)null);
            }
            return AnyDTO.Error("记录不存在，或者已被删除");
        }
        /// <summary>
        /// 删除公告
        /// </summary>
        /// <param name="id"></param>
        public AnyDTO DeleteNotice(string id)
        {
            var access = new NoticeAccess(DBFactory.KernelFactory.Value.Context);
            // The record is loaded first, so a missing id yields an error result, unlike
            // DeleteMenuByName, which reports success either way.
            var obj = access.Single(id);
            if (obj != null)
            {
                access.Delete(obj, false);
                return AnyDTO.Success("删除成功", (object)null);
            }
            return AnyDTO.Error("记录不存在，或者已被删除");
        }
        #endregion

    }
}

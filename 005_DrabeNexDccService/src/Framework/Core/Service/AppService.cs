/*
 * Manages client applications, their menu trees and their version update notes through the kernel
 * database context exposed by the base class. Every public method creates a fresh access object
 * over DBFactory.KernelFactory.Value.Context and reads or writes through it. Edits report their
 * outcome as an AnyDTO success or error result rather than by throwing. Applications are found by
 * record ID, while menus, update logs and role data are tied to an application by its AppID, so
 * deleting an app first clears the rows kept under that AppID. Edit methods load the stored
 * record, copy only selected fields onto it, call RenderEBUI with the caller's model and then
 * save. GetUserAppMenu walks from user to role memberships to roles to menus to decide what one
 * user may see.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Utility;

namespace DrabeNex.DccService.Framework.Core.Service
{
    /// <summary>
    /// Builds on BaseService, which supplies DBFactory, RenderEBUI and the OutSuccess and OutError
    /// helpers used throughout; the class keeps no state of its own.
    /// </summary>
    public class AppService : BaseService
    {
        #region APP

        /// <summary>
        /// Hands the Redis provider factory and the database factory straight to BaseService; no
        /// method here reads the cache directly.
        /// </summary>
        public AppService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }
        /// <summary>
        /// 获取应用信息
        /// </summary>
        /// <returns></returns>
        public App SingleApp(string id)
        {
            // Looks up by record ID, not by the client-facing AppID that SingleAppByAppId uses.
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }
        public App SingleFirstApp()
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleFirst();
        }
        public App SingleAppByAppId(string appid)
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            // Looks up by the AppID issued to clients, which is also the key under which menus and
            // update logs are stored.
            return access.SingleByAppId(appid);
        }
        /// <summary>
        /// 应用管理
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="keywords"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<App> PageApps(PageInfo pi, string keywords, short? status, short? isCore)
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            // Filtering by keywords, status and isCore, and the paging itself, are all done by
            // AppAccess; this method adds no checks of its own.
            return access.PageApps(pi, keywords, status, isCore); 
        }
        /// <summary>
        /// 批量删除应用
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public AnyDTO DeleteMultipleApps(string[] ids)
        {
            // The three access objects share one context, so app, menu and log rows are removed
            // through the same connection.
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            AppMenuAccess menu = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            AppUpdateLogAccess log = new AppUpdateLogAccess(DBFactory.KernelFactory.Value.Context);
            if (ids.Any(i => access.Single(i)?.IsCore == 1))
            {
                return AnyDTO.Error("核心应用不可删除");
            }
            //遍历每一个应用，清理菜单和更新日志
            foreach (var item in ids)
            {
                // Ids that match no record are skipped here but are still passed to MultipleDelete
                // below.
                var modApp = access.Single(item);
                if (modApp != null)
                {
                    // Returning here ends the whole batch before MultipleDelete runs, so no app
                    // row is deleted once any core app is among the ids.
                    if (modApp.IsCore == 1)
                    {
                        return AnyDTO.Error("核心应用不可删除");
                    }
                    //清理菜单
                    var menus = menu.List(modApp.AppID);
                    foreach (var m in menus)
                    {
                        menu.Delete(m);
                    }
                    //清理更新日志
                    var logs = log.ListByAppId(modApp.AppID);
                    foreach (var m in logs)
                    {
                        log.Delete(m);
                    }
                }
            }
            // Runs once for all ids after the per-app cleanup loop.
            access.MultipleDelete(ids);
            return AnyDTO.Success("删除成功");
        }
        /// <summary>
        /// 是否存在AppName
        /// </summary>
        /// <param name="AppName"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsExistsAppName(string AppName, string id = "")
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            return access.IsExistsAppName(AppName, id);
        }
        /// <summary>
        /// 新增应用信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<App> AddApp(App model)
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            // A caller-supplied AppID is kept only if no app already uses it; on a clash, the
            // existing app is returned inside the error result.
            if (!string.IsNullOrEmpty(model.AppID))
            {
                var mod = access.SingleByAppId(model.AppID);
                if (mod != null)
                {
                    return OutError<App>("已存在的", mod);
                }
                if (model.IsCore == 1 && access.SingleCore() != null)
                {
                    return AnyDTO<App>.Error("核心应用只允许存在一个", "");
                }
            }
            else
            {      //判断是否已经存在
                // The one-core-app check is made here and in the supplied-AppID branch above.
                if (model.IsCore == 1 && access.SingleCore() != null)
                {
                    return AnyDTO<App>.Error("核心应用只允许存在一个", "");
                }
                //算法生成唯一的APPID
                string newAppid = Guid.NewGuid().ToString("N").Substring(0, 12);
                // The Guid "N" format is 32 lowercase hex digits without hyphens, so the first 12
                // give an id such as 3f2a9c0d1b7e; the loop draws again until SingleByAppId finds
                // no app holding it.
                while (access.SingleByAppId(newAppid) != null)
                {
                    newAppid = Guid.NewGuid().ToString("N").Substring(0, 12);
                }
                model.AppID = newAppid;
            }
            // The secret key is always regenerated, even when the AppID was supplied, as two "N"
            // Guids joined into 64 hex characters; any key on the incoming model is overwritten.
            model.AppSecurityKey = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            access.Insert(model);
            return AnyDTO<App>.Success("新增成功", model);
        }
        /// <summary>
        /// 更新应用信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<App> UpdateApp(App model)
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            // Matches by record ID; the incoming model only supplies new values.
            var mod = access.Single(model.ID);
            if (mod != null)
            {
                // Only the fields below are copied, so AppID, AppSecurityKey, Status, IsCore and
                // ConfigInfo keep their stored values and are changed through their own methods.
                mod.AppName = model.AppName;
                mod.Group = model.Group;
                mod.AppDesc = model.AppDesc;
                mod.BaseUrl = model.BaseUrl;
                mod.HomePage = model.HomePage;
                mod.Domain = model.Domain;
                mod.ShowMgrSystem = model.ShowMgrSystem;
                mod.Cover = model.Cover;
                mod.IsVote = model.IsVote;
                mod.Icon = model.Icon;
                mod.AppHostType = model.AppHostType;
                // RenderEBUI receives the stored record and the incoming model after the field
                // copies and just before the save.
                RenderEBUI(mod, model);
                access.Update(mod);
                return AnyDTO<App>.Success("更新成功", mod);
            }
            else
            {
                return AnyDTO<App>.Error("记录不存在，或者已被删除", "");
            }
        }
        /// <summary>
        /// 更新应用配置信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<App> UpdateAppConfigs(App model)
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            var mod = access.Single(model.ID);
            if (mod != null)
            {
                // Only ConfigInfo is replaced; every other field keeps its stored value.
                mod.ConfigInfo = model.ConfigInfo;
                RenderEBUI(mod, model);
                access.Update(mod);
                return AnyDTO<App>.Success("更新成功", mod);
            }
            else
            {
                return AnyDTO<App>.Error("记录不存在，或者已被删除", "");
            }
        }
        /// <summary>
        /// 更新APP信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public AnyDTO<App> ChangeStatus(string id, short status, EntityBase model)
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            var mod = access.Single(id);
            if (mod != null)
            {
                // The status is stored as given; no range is checked here.
                mod.Status = status;
                RenderEBUI(mod, model);
                access.Update(mod);
                return OutSuccess("更新成功", mod);
            }
            return OutError<App>("记录不存在，或者已被删除");
        }
        /// <summary>
        /// 获取所有App
        /// </summary>
        /// <returns></returns>
        public List<App> GetAllApps()
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetAll();
        }

        public List<App> GetAllApps(short? status)
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetAllApps(status);
        }
        /// <summary>
        /// 刷新Appid和AppKey
        /// </summary>
        /// <param name="id"></param>
        /// <param name="entityBase"></param>
        /// <returns></returns>
        public AnyDTO ChangeAppIdKey(string id, EntityBase entityBase)
        {
            AppAccess access = new AppAccess(DBFactory.KernelFactory.Value.Context);
            var mod = access.Single(id);
            if (mod == null)
            {
                return AnyDTO.Error("应用信息不存在");
            }
            // The AppID and the key are replaced together through AppKeyUtility, the AppID with
            // argument 8, so clients holding the old pair need the new one.
            var oldAppId = mod.AppID;
            mod.AppID = AppKeyUtility.CreateAppID(8);
            mod.AppSecurityKey = AppKeyUtility.CreateAppSecurityKey();

            // CopyTo runs after the new AppID and key are set and before Update, putting the
            // caller's entity base data onto the record.
            entityBase.CopyTo(mod);
            access.Update(mod);
            // The app's menus, update logs, roles, role members and users are kept under its AppID,
            // so they move to the new one.
            var context = DBFactory.KernelFactory.Value.Context;
            var menu = new AppMenuAccess(context);
            menu.List(oldAppId).ForEach(m => { m.AppId = mod.AppID; menu.Update(m); });
            var log = new AppUpdateLogAccess(context);
            log.ListByAppId(oldAppId).ForEach(m => { m.AppId = mod.AppID; log.Update(m); });
            var role = new AppRoleAccess(context);
            role.GetListByAppId(oldAppId).ForEach(m => { m.AppID = mod.AppID; role.Update(m); });
            var roleUser = new AppRoleUserAccess(context);
            roleUser.GetListByUserId(oldAppId, null).ForEach(m => { m.AppID = mod.AppID; roleUser.Update(m); });
            var appUser = new AppUserAccess(context);
            appUser.GetListByAppId(oldAppId).ForEach(m => { m.AppID = mod.AppID; appUser.Update(m); });
            return AnyDTO.Success("更新成功");
        }
        #endregion

        #region MENU
        /// <summary>
        /// 最小菜单信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public App_Menu SingleMenu(string id)
        {
            AppMenuAccess access = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }
        /// <summary>
        /// 应用的菜单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<App_Menu> AddMenu(App_Menu model)
        {
            AppMenuAccess access = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            // Menu names must be unique among one app's menus, checked against the incoming AppId
            // and MenuName.
            if (access.HasMenuOfName(model.AppId, model.MenuName))
            {
                return OutError<App_Menu>("已存在的名称");
            }
            App_Menu mod = null;
            // A parent that exists and is still a leaf gets flagged as a branch; a missing parent,
            // or one already flagged, leaves mod null so no parent update happens. Example: adding
            // the first child under menu P with IsLeaf 1 sets P.IsLeaf to 0 and saves P; adding a
            // second child sees 0 and skips the update.
            if (!string.IsNullOrEmpty(model.MenuParentId))
            {
                mod = access.Single(model.MenuParentId);
                if (mod != null && mod.IsLeaf == 1)
                {
                    mod.IsLeaf = 0;
                }
                else
                {
                    mod = null;
                }
            }
            // A new menu has no children yet, so it always starts as a leaf, whatever the caller
            // sent.
            model.IsLeaf = 1;
            access.Insert(model);
            // The parent is saved only after the child insert, so if Insert throws, the parent
            // keeps its leaf flag.
            if (mod != null)
            {
                access.Update(mod);
            }
          
            return OutSuccess("新增成功", model);
        }
        /// <summary>
        /// 更新应用菜单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<App_Menu> UpdateMenu(App_Menu model)
        {
            AppMenuAccess access = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            var mod = access.Single(model.ID);
            if (mod != null)
            {
                if ((mod.MenuName != model.MenuName || mod.AppId != model.AppId) && access.HasMenuOfName(model.AppId, model.MenuName))
                {
                    return OutError<App_Menu>("已存在的名称");
                }
                // MenuParentId, IsLeaf, IsVisible and the URL fields are not copied here; the
                // parent, visibility and URLs change through MoveMenu, SetMenuVisible and
                // UpdateMenuAction.
                mod.AppId = model.AppId;
                mod.MenuIcon = model.MenuIcon;
                mod.MenuName = model.MenuName;
                mod.MenuOrder = model.MenuOrder;
                mod.IconType = model.IconType;
                mod.MenuTitle = model.MenuTitle;
                mod.MenuType = model.MenuType;
                mod.IsDivider = model.IsDivider;
                RenderEBUI(mod, model);
                access.Update(mod);
                return OutSuccess("更新成功", mod);
            }
            else
            {
                return OutError<App_Menu>("记录不存在，或者已被删除");
            }
        }
        /// <summary>
        /// 显示菜单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<App_Menu> SetMenuVisible(string id, int visible, EntityBase model)
        {
            AppMenuAccess access = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            var mod = access.Single(id);
            if (mod != null)
            {
                // The visible value is stored as given, without checking its range.
                mod.IsVisible = visible;
                RenderEBUI(mod, model);
                access.Update(mod);
                return OutSuccess("更新成功", mod);
            }
            else
            {
                return OutError<App_Menu>("记录不存在，或者已被删除");
            }
        }
        /// <summary>
        /// 应用的菜单动作
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<App_Menu> UpdateMenuAction(App_Menu model)
        {
            AppMenuAccess access = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            var mod = access.Single(model.ID);
            if (mod != null)
            {
                // Only FilterUrl and MenuUrl change, which keeps the menu's routing apart from the
                // display fields that UpdateMenu edits.
                mod.FilterUrl = model.FilterUrl;
                mod.MenuUrl = model.MenuUrl;
                RenderEBUI(mod, model);
                access.Update(mod);
                return OutSuccess("更新成功", mod);
            }
            else
            {
                return OutError<App_Menu>("记录不存在，或者已被删除");
            }
        }
        /// <summary>
        /// 删除应用菜单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AnyDTO DeleteMenu(string id)
        {
            AppMenuAccess access = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            // A menu that still has children is refused, so a tree has to be deleted from its
            // leaves upward.
            if (access.HasMenuOfChild(id))
            {
                return OutError("活动状态的不允许删除");
            }
            access.Delete(id);
            return OutSuccess("删除成功"); ;
        }
        /// <summary>
        /// 按应用Id删除应用菜单
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        public AnyDTO DeleteMenuByAppId(string appId)
        {
            AppMenuAccess access = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            // Removes every menu of the app in one call, without the child check that DeleteMenu
            // applies.
            access.DeleteByAppId(appId);
            return OutSuccess("删除成功"); ;
        }

        /// <summary>
        /// 移动菜单
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="targetResId"></param>
        /// <returns></returns>
        public AnyDTO MoveMenu(string resId, string targetResId)
        {
            AppMenuAccess access = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            // Both menus must exist; the moved menu's MenuParentId changes, the target becomes a
            // branch and an old parent left without children becomes a leaf.
            var resItem = access.Single(resId);
            var targetResItem = access.Single(targetResId);
            if (resItem != null && targetResItem != null)
            {
                var oldParentId = resItem.MenuParentId;
                resItem.MenuParentId = targetResId;
                access.Update(resItem);
                if (targetResItem.IsLeaf == 1)
                {
                    targetResItem.IsLeaf = 0;
                    access.Update(targetResItem);
                }
                if (!string.IsNullOrEmpty(oldParentId) && oldParentId != targetResId && !access.HasMenuOfChild(oldParentId))
                {
                    var oldParent = access.Single(oldParentId);
                    if (oldParent != null)
                    {
                        oldParent.IsLeaf = 1;
                        access.Update(oldParent);
                    }
                }
                return OutSuccess("更新成功"); ;
            }
            else
            {
                return OutError("记录不存在，或者已被删除"); ;
            }
        }
        /// <summary>
        /// 获取App的所有菜单
        /// </summary>
        /// <returns></returns>
        public List<App_Menu> ListMenusByAppId(string appId, List<string>? res)
        {
            AppMenuAccess access = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            // A null res returns every menu of the app; a non-null list keeps only menus whose ID
            // it contains, so an empty list gives no menus. Example: menus A, B, C with res [B, Z]
            // gives [B].
            if (res != null)
            {
                return access.List(appId).
                    Where(w => res.Contains(w.ID)).ToList();
            }
            return access.List(appId);
        }
        /// <summary>
        /// 获取用户可使用的菜单
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<App_Menu> GetUserAppMenu(string appId, string userId)
        {
            // Blank ids, an unknown user, no role memberships, no matching roles or no permission
            // sources all end in an empty list, never null.
            if (string.IsNullOrWhiteSpace(appId) || string.IsNullOrWhiteSpace(userId))
            {
                return new List<App_Menu>();
            }

            var adata = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
            var user = adata.Single(userId);
            if (user == null)
            {
                return new List<App_Menu>();
            }

            //可用菜单
            if (user.LoginType == 99 || user.LoginType == 1)
            {
                // Users whose LoginType is 99 or 1 skip the role lookup and receive every menu of
                // the app.
                AppMenuAccess sidebaraccess = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
                return sidebaraccess.List(appId);
            }

            //获取用户下的全部角色
            var roleAccess = new AppRoleUserAccess(DBFactory.KernelFactory.Value.Context);
            // Membership rows are filtered by both app and user, so roles held in other apps never
            // grant menus here.
            var userroles = roleAccess.GetListByUserId(appId, userId);
            if (userroles == null || userroles.Count == 0)
            {
                return new List<App_Menu>();
            }

            //获取授权的菜单信息
            List<string> menuMap = new List<string>();
            var roleids = userroles.Select(t => t.RoleID).ToArray();
            var memAccess = new AppRoleAccess(DBFactory.KernelFactory.Value.Context);
            // The role ids taken from the memberships are passed with a third argument of 1 to
            // narrow the roles loaded for this app.
            var roles = memAccess.GetListByAppId(appId, roleids,1);
            if (roles == null || roles.Count == 0)
            {
                return new List<App_Menu>();
            }

            // The roles' PermissionSources are merged into one list without duplicates, in order
            // of first appearance. Example: roles with sources [m1, m2] and [m2, m3] give [m1, m2,
            // m3].
            foreach (var role in roles)
            {
                if (role.PermissionSources == null || role.PermissionSources.Count == 0)
                {
                    continue;
                }
                foreach (var s in role.PermissionSources)
                {
                    if (!menuMap.Contains(s))
                    {
                        menuMap.Add(s);
                    }
                }
            }
            if (menuMap.Count == 0)
            {
                return new List<App_Menu>();
            }
            AppMenuAccess accessMenu = new AppMenuAccess(DBFactory.KernelFactory.Value.Context);
            // ListByIds receives only the merged ids; appId plays no part in this final lookup.
            return accessMenu.ListByIds(menuMap.ToArray());
        }
        #endregion
        #region APPUpdateLog
        /// <summary>
        /// 应用日志
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public App_UpdateLog SingleAppUpdateLog(string id)
        {
            AppUpdateLogAccess access = new AppUpdateLogAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }
        /// <summary>
        /// 应用日志列表
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="appId"></param>
        /// <param name="keywords"></param>
        /// <returns></returns>
        public List<App_UpdateLog> PageAppUpdateLogs(PageInfo pi, string appId, string keywords)
        {
            AppUpdateLogAccess access = new AppUpdateLogAccess(DBFactory.KernelFactory.Value.Context);
            return access.PageAppUpdateLogs(pi, appId, keywords);
        }

        /// <summary>
        /// 批量删除应用日志
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public AnyDTO DeleteMultipleAppUpdateLogs(string[] ids)
        {
            AppUpdateLogAccess access = new AppUpdateLogAccess(DBFactory.KernelFactory.Value.Context);
            // Deletes the logs directly by id, with no check of the app that owns them.
            access.MultipleDelete(ids);
            return AnyDTO.Success("删除成功");
        }
        /// <summary>
        /// 新增应用日志
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<App_UpdateLog> AddAppUpdateLog(App_UpdateLog model)
        {
            AppUpdateLogAccess access = new AppUpdateLogAccess(DBFactory.KernelFactory.Value.Context);
            // A version may appear only once per app; the same version under another AppId is
            // allowed.
            var mod = access.SingleByVersion(model.AppId, model.version);
            if (mod == null)
            {
                access.Insert(model);
            }
            else
            {
                return AnyDTO<App_UpdateLog>.Error("已存在的编码", "");
            }
            return AnyDTO<App_UpdateLog>.Success("新增成功", model);
        }
        /// <summary>
        /// 更新应用日志
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<App_UpdateLog> UpdateAppUpdateLog(App_UpdateLog model)
        {
            AppUpdateLogAccess access = new AppUpdateLogAccess(DBFactory.KernelFactory.Value.Context);
            var mod = access.Single(model.ID);
            if (mod != null)
            {
                // Every editable field, version included, is copied over the stored log before
                // RenderEBUI and the save.
                var dup = access.SingleByVersion(model.AppId, model.version);
                if (dup != null && dup.ID != mod.ID)
                {
                    return AnyDTO<App_UpdateLog>.Error("已存在的编码", "");
                }
                mod.AppId = model.AppId;
                mod.changelog = model.changelog;
                mod.url = model.url;
                mod.version = model.version;
                mod.mustUpgrade = model.mustUpgrade;
                mod.title = model.title;
                RenderEBUI(mod, model);
                access.Update(mod);
                return AnyDTO<App_UpdateLog>.Success("更新成功", mod);
            }
            else
            {
                return AnyDTO<App_UpdateLog>.Error("记录不存在，或者已被删除", "");
            }
        }
        #endregion
    }
}

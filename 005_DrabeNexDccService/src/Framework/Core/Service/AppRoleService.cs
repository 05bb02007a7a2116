/*
 * Manages roles for one application and the users assigned to them. Every role belongs to an
 * AppID, and its name is checked against the other roles of that app through GetSingleByCode.
 * Permissions arrive as one comma-separated string and are stored as the list PermissionSources.
 * User assignments are kept in a separate store through AppRoleUserAccess: AssignUsers replaces
 * them all, and Delete removes them together with their roles. The list methods return anonymous
 * objects that expose only ID, Name, Status and a text AddTime.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Core.Service
{
    public class AppRoleService : BaseService
    {
        public AppRoleService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        /// <summary>
        /// 应用程序角色列表
        /// </summary>
        public List<object> GetAppRoleList(PageInfo pi, string appId, string kw)
        {
            // A blank appId returns an empty list without querying the database.
            if (string.IsNullOrWhiteSpace(appId))
            {
                return [];
            }
            AppRoleAccess appRoleAccess = new(DBFactory.KernelFactory.Value.Context);
            // The keyword is trimmed before the query; a null keyword stays null.
            List<App_Role> appRoles = appRoleAccess.GetAppPage(pi, appId, kw?.Trim());
            List<object> appPermissions = [];
            foreach (App_Role entity in appRoles)
            {
                // AddTime is turned into text with a fixed year-month-day, 24-hour time pattern,
                // so callers get a string and not a date value.
                var permission = new
                {
                    ID = entity.ID,
                    Name = entity.Name,
                    Status = entity.Status,
                    AddTime = entity.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                };
                appPermissions.Add(permission);
            }
            return appPermissions;
        }


        /// <summary>
        /// 应用程序角色列表
        /// </summary>
        public List<App_Role> GetAppRoleListByAppId(string appId)
        {
            if (string.IsNullOrWhiteSpace(appId))
            {
                return [];
            }
            AppRoleAccess appRoleAccess = new(DBFactory.KernelFactory.Value.Context);
            return appRoleAccess.GetListByAppId(appId);
        }

        /// <summary>
        /// 角色-指派的业务用户列表
        /// </summary>
        public List<App_Role_User> GetAppRoleAssignUsers(string appRoleId)
        {
            // Unlike the list methods, this one does not check for a blank id and passes it
            // straight to the access layer.
            AppRoleUserAccess appRoleUserAccess = new(DBFactory.KernelFactory.Value.Context);
            return appRoleUserAccess.GetListByRoleId(appRoleId);
        }

        /// <summary>
        /// 应用程序角色列表
        /// </summary>
        public List<object> GetAppRoleList(string appId, int? status)
        {
            if (string.IsNullOrWhiteSpace(appId))
            {
                return [];
            }
            AppRoleAccess appRoleAccess = new(DBFactory.KernelFactory.Value.Context);
            // The status argument, null included, goes to the access layer unchanged. This is the
            // only difference from the paged overload, apart from paging and keywords.
            List<App_Role> appRoles = appRoleAccess.GetListByAppId(appId, status);
            List<object> appPermissions = [];
            foreach (App_Role entity in appRoles)
            {
                var permission = new
                {
                    ID = entity.ID,
                    Name = entity.Name,
                    Status = entity.Status,
                    AddTime = entity.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                };
                appPermissions.Add(permission);
            }
            return appPermissions;
        }


        /// <summary>
        /// 根绝ID获取
        /// </summary>
        public App_Role GetSingle(string id)
        {
            AppRoleAccess appRoleAccess = new(DBFactory.KernelFactory.Value.Context);
            return appRoleAccess.Single(id);
        }

        /// <summary>
        /// 新增
        /// </summary>
        public AnyDTO Add(App_Role model, string permissions)
        {
            if (string.IsNullOrWhiteSpace(model.Name))
            {
                return AnyDTO.Error("缺少角色名称");
            }
            else if (string.IsNullOrWhiteSpace(model.AppID))
            {
                return AnyDTO.Error("缺少程序编号");
            }
            else
            {
                AppRoleAccess appRoleAccess = new(DBFactory.KernelFactory.Value.Context);
                // The duplicate lookup uses both model.AppID and the name, so only roles of the
                // same application count.
                App_Role temp = appRoleAccess.GetSingleByCode(model.AppID, model.Name);
                if (temp != null)
                {
                    return AnyDTO.Error("角色名称不允许重复");
                }
                else
                {
                    // The Code is generated from the app id only after the duplicate check passes,
                    // and it overwrites any Code sent in the model.
                    model.Code = appRoleAccess.GenerateCode(model.AppID);
                    // The string is split on commas with no trimming or removal of empty parts.
                    // For example, "a,,b" gives three entries, one of them an empty string. A
                    // blank string gives an empty list.
                    model.PermissionSources = string.IsNullOrWhiteSpace(permissions) ? [] : permissions.Split(',').ToList();
                    appRoleAccess.Insert(model);
                    return AnyDTO.Success("操作成功");
                }
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        public AnyDTO Mod(App_Role model, string permissions)
        {
            // The ID is checked before the Name, so a request missing both gets the
            // missing-identifier error.
            if (string.IsNullOrWhiteSpace(model.ID))
            {
                return AnyDTO.Error("缺少角色标识");
            }
            else if (string.IsNullOrWhiteSpace(model.Name))
            {
                return AnyDTO.Error("缺少角色名称");
            }
            else
            {
                AppRoleAccess appRoleAccess = new(DBFactory.KernelFactory.Value.Context);
                App_Role entity = appRoleAccess.Single(model.ID);
                if (entity == null)
                {
                    return AnyDTO.Error("角色记录不存在");
                }
                else
                {
                    // The name check uses the stored AppID, not model.AppID, and AppID is never
                    // copied across, so Mod cannot move a role to another application.
                    App_Role temp = appRoleAccess.GetSingleByCode(entity.AppID, model.Name);
                    if (temp != null && temp.ID != model.ID)
                    {
                        return AnyDTO.Error("角色名称不允许重复");
                    }
                    else
                    {
                        entity.Name = model.Name;
                        entity.Status = model.Status;
                        // The permission list is replaced as a whole, so a blank permissions
                        // string clears every permission of the role.
                        entity.PermissionSources = string.IsNullOrWhiteSpace(permissions) ? [] : permissions.Split(',').ToList();
                        RenderEBUI(entity, model);
                        appRoleAccess.Update(entity);
                        return AnyDTO.Success("操作成功");
                    }
                }
            }
        }

        /// <summary>
        /// 指派人员
        /// </summary>
        public AnyDTO AssignUsers(App_Role model, string assignUsers)
        {
            if (string.IsNullOrWhiteSpace(model.ID))
            {
                return AnyDTO.Error("缺少角色标识");
            }
            else
            {
                AppRoleAccess appRoleAccess = new(DBFactory.KernelFactory.Value.Context);
                App_Role entity = appRoleAccess.Single(model.ID);
                if (entity == null)
                {
                    return AnyDTO.Error("角色记录不存在");
                }
                else
                {
                    AppRoleUserAccess appRoleUserAccess = new(DBFactory.KernelFactory.Value.Context);
                    // Because removal comes first, a blank assignUsers leaves the role with no
                    // users at all.
                    appRoleUserAccess.DelOfRole([model.ID]);//角色所有的指派人员都需要先删除尽然后根据传过来的重新绑定
                    if (!string.IsNullOrWhiteSpace(assignUsers))
                    {
                        // User ids are neither trimmed nor de-duplicated. For example, "u1,u1"
                        // inserts two rows for the same user, and "u1," inserts one row with an
                        // empty user id.
                        string[] users = assignUsers.Split(",").ToArray();
                        foreach (string user in users)
                        {
                            // AppID and RoleID come from the stored role, not from the incoming
                            // model.
                            App_Role_User item = new()
                            {
                                AppID = entity.AppID,
                                RoleID = entity.ID,
                                UserID = user,
                            };
                            // Each assignment row goes through both RenderEBII and RenderEBUI with
                            // the incoming model as source before it is inserted.
                            RenderEBII(item, model);
                            RenderEBUI(item, model);
                            appRoleUserAccess.Insert(item);
                        }
                    }
                    return AnyDTO.Success("操作成功");
                }
            }
        }



        /// <summary>
        /// 删除
        /// </summary>
        public AnyDTO Delete(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return AnyDTO.Error("缺少角色标识");
            }
            else
            {
                // The id may be a comma-separated list. For example, "r1,r2" deletes two roles and
                // then their assignments. Ids are not checked for existence, and empty parts pass
                // through as empty strings.
                var ids = id.Split(',').ToArray();
                AppRoleAccess appRoleAccess = new(DBFactory.KernelFactory.Value.Context);
                appRoleAccess.MultipleDelete(ids);
                AppRoleUserAccess appRoleUserAccess = new(DBFactory.KernelFactory.Value.Context);
                // The assignments are removed for the same ids, so no assignment row is left
                // pointing at a deleted role.
                appRoleUserAccess.DelOfRole(ids);
                return AnyDTO.Success("操作成功");
            }
        }
    }
}

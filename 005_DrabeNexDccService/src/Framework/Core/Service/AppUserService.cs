/*
 * Manages the users of an application in the kernel database. It lists them with their role and
 * organization names, creates and edits accounts together with their app, role and organization
 * links, changes and resets passwords, and removes or restores app membership. Each method builds
 * fresh data-access objects on DBFactory.KernelFactory.Value.Context, and the class keeps no state
 * of its own between calls. Add writes the Sys_User row and then uses its new ID for App_User,
 * App_Role_User and SSO_OrganizationUser rows, while Mod rebuilds the role and organization links
 * by deleting and reinserting them. Validation failures come back as AnyDTO errors, checked in
 * order so only the first problem is reported.
 */
using MongoDB.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Framework.Core.Service
{
    /// <summary>
    /// Service over the app-user tables; it declares no fields and relies on the cache and database
    /// factories handed to BaseService.
    /// </summary>
    public class AppUserService : BaseService
    {
        /// <summary>
        /// Both factories go straight to BaseService; the methods below read only
        /// DBFactory.KernelFactory from it.
        /// </summary>
        public AppUserService(Connector.RedisLite.RedisProviderFactory cached, Connector.DBLite.UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        /// <summary>
        /// Returns one page of users for an application as anonymous objects ready for display.
        /// onlyCurrentApp picks the filter: 1 limits the page to the app's members, 2 hands the
        /// members to GetAppPage as the second id array, and any other value, null included, sends
        /// both arrays empty. After paging, the role links, organization links and app roles are
        /// each loaded once for the whole page and then matched per user in memory.
        /// </summary>
        public List<Object> GetAppUserList(Connector.DBLite.PageInfo pi, string appId, string kw, int? status, int? onlyCurrentApp)
        {
            // Without an app id nothing can be matched, so an empty list comes back before any
            // query runs.
            if (string.IsNullOrWhiteSpace(appId))
            {
                return new List<Object>();
            }
            
            var sysUserAccess = new DBAccess.SysUserAccess(DBFactory.KernelFactory.Value.Context);
            var appUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
            var userIds_1 = new List<string>();
            var userIds_2 = new List<string>();
            if (onlyCurrentApp == 1)
            {
                var appUsers = appUserAccess.GetListByAppId(appId);
                // With no members there is nothing to show, so it returns early instead of calling
                // GetAppPage with an empty id array.
                if (appUsers == null || appUsers.Count == 0) { return new List<Object>(); }
                userIds_1 = appUsers.Select(t => t.UserID).ToList();
            }
            else if (onlyCurrentApp == 2)
            {
                var appUsers = appUserAccess.GetListByAppId(appId);
                // A null list leaves userIds_2 empty.
                if (appUsers != null && appUsers.Count >= 0)
                {
                    userIds_2 = appUsers.Select(t => t.UserID).ToList();
                }
            }

            // The keyword is trimmed, and a null keyword stays null through the ?. operator.
            var list = sysUserAccess.GetAppPage(pi, kw?.Trim(), status, userIds_1.ToArray(), userIds_2.ToArray());
            // The page's user ids are joined into one comma-separated string for the lookups
            // below: users a and b give "a,b", and an empty page gives an empty string.
            var userIds = string.Join(',', list.Select(t => t.ID));
            // The app's membership list is loaded here again so every row can carry
            // IsCurrentAppUser, whichever filter was chosen.
            var sysApp = appUserAccess.GetListByAppId(appId);



            //用户的应用角色分配情况
            var appRoleUser = new DBAccess.AppRoleUserAccess(DBFactory.KernelFactory.Value.Context);
            var appRoleUserModels = appRoleUser.GetListByUserId(appId, userIds);
            var appRoleUserIds = appRoleUserModels.Select(t => t.RoleID).Distinct().ToArray();


            //获取用户的组织机构分配情况
            var organizeUserAccess = new DBAccess.OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
            var organizeUserModels = organizeUserAccess.GetOrganListOfUser(userIds);
            // Distinct keeps the same organization from being requested twice when several users
            // on the page share it.
            var organizeUserIds = organizeUserModels.Select(t => t.OrganId).Distinct().ToArray();
            var organizationAccess = new DBAccess.OrganizationAccess(DBFactory.KernelFactory.Value.Context);
            var organizes = organizationAccess.GetOrganListByIds(organizeUserIds);

            //角色匹配
            var AppRoleAccess = new DBAccess.AppRoleAccess(DBFactory.KernelFactory.Value.Context);
            // All roles of the app are fetched once, and each user's names are picked out of this
            // list.
            var roles = AppRoleAccess.GetListByAppId(appId);


            var feeData = new List<Object>();
            foreach (var entity in list)
            {
                // Matching is by user ID: a user with role links r1 and r2 gets the names of the
                // app roles whose IDs are r1 and r2. A role ID missing from the app's roles is
                // simply dropped.
                var entity_RoleIds = appRoleUserModels.Where(t => t.UserID == entity.ID).Select(t => t.RoleID).ToList();
                var roleNames = roles.Where(t => entity_RoleIds.Contains(t.ID)).ToList();
                var entity_OrganizationIds = organizeUserModels.Where(t => t.UserId == entity.ID).Select(t => t.OrganId).ToList();
                var orgNames = organizes.Where(t => entity_OrganizationIds.Contains(t.ID)).ToList();

                // AddTime becomes text with a 24-hour clock. A user with no roles or organizations
                // gets empty strings for those names.
                var obj = new
                {
                    ID = entity.ID,
                    JobNumber = entity.JobNumber,
                    LoginName = entity.LoginName,
                    DisplayName = entity.DisplayName,
                    HandleTel = entity.HandleTel,
                    Status = entity.Status,
                    AddTime = entity.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    RoleName = string.Join(',', roleNames.Select(t => t.Name)),
                    OrganizationName = string.Join(',', orgNames.Select(t => t.Name)),
                    IsCurrentAppUser = sysApp.Any(t => t.UserID == entity.ID)
                };
                feeData.Add(obj);
            }
            return feeData;
        }

        /// <summary>
        /// Lists the app's members as their ID plus a label of the form DisplayName(LoginName), for
        /// example Admin(admin). It returns empty when the app id is blank or the app has no
        /// members, before Sys_User is queried.
        /// </summary>
        public List<Object> GetAppUserAccountList(string appId)
        {
            if (string.IsNullOrWhiteSpace(appId))
            {
                return new List<Object>();
            }

            var AppUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
            var userIds = AppUserAccess.GetListByAppId(appId).Select(t => t.UserID).ToArray();
            if (userIds.Length == 0)
            {
                return new List<Object>(); 
            }

            var model = new DBAccess.SysUserAccess(DBFactory.KernelFactory.Value.Context);
            var list = model.ListByIds(userIds, 0);
            var feeData = new List<Object>();
            foreach (var kv in list)
            {
                var obj = new
                {
                    ID = kv.ID,
                    DisplayName = $"{ kv.DisplayName}({kv.LoginName})"
                };
                feeData.Add(obj);
            }
            return feeData;
        }

        /// <summary>
        /// Looks up the core app first and returns null if there is none; otherwise it returns the
        /// GetSingle result for this user in that app.
        /// </summary>
        public DBAccess.Entities.App_User SingleUserOfCoreApp(string userId)
        {
            var appAccess = new DBAccess.AppAccess(DBFactory.KernelFactory.Value.Context);
            var appEntity = appAccess.SingleCore();
            if (appEntity == null)
            {
                return null;
            }
            var appUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
            return appUserAccess.GetSingle(userId, appEntity.AppID);
        }

        /// <summary>
        /// Unlike SingleUserOfCoreApp, the caller names the app here.
        /// </summary>
        public DBAccess.Entities.App_User SingleUserOfApp(string userId, string appId)
        {
            var appUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
            return appUserAccess.GetSingle(userId, appId);
        }

        /// <summary>
        /// Inserts the record as given, with no validation or existence check; Active is the
        /// variant that skips memberships that already exist.
        /// </summary>
        public void AddAppUser(DBAccess.Entities.App_User user)
        {
            var appUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
            appUserAccess.Insert(user);
        }

        /// <summary>
        /// A blank app id returns an empty list without a query.
        /// </summary>
        public List<DBAccess.Entities.App_User> GetAppUserListByAppId(string appId)
        {
            if (string.IsNullOrWhiteSpace(appId))
            {
                return new List<DBAccess.Entities.App_User>();
            }
            var appUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
            return appUserAccess.GetListByAppId(appId);
        }

        public List<DBAccess.Entities.App_Role_User> GetUserRoleListByRoleId(string roleId)
        {
            var appRoleUserAccess = new DBAccess.AppRoleUserAccess(DBFactory.KernelFactory.Value.Context);
            return appRoleUserAccess.GetListByRoleId(roleId);
        }

        /// <summary>
        /// Creates a user and attaches them to an app, to the comma-separated roles of that app and
        /// to the comma-separated organizations. Required fields are checked in order and then
        /// trimmed, the password included, before the uniqueness checks and hashing.
        /// </summary>
        public Contracts.AnyDTO Add(DBAccess.Entities.Sys_User model, string appId, string assignRoles, string assignOrganizations)
        {
            if (string.IsNullOrWhiteSpace(model.LoginName))
            {
                return Contracts.AnyDTO.Error("缺少登录账号");
            }
            if (string.IsNullOrWhiteSpace(model.JobNumber))
            {
                return Contracts.AnyDTO.Error("缺少用户工号");
            }
            if (string.IsNullOrWhiteSpace(model.Password))
            {
                return Contracts.AnyDTO.Error("缺少登录密码");
            }
            if (string.IsNullOrWhiteSpace(model.DisplayName))
            {
                return Contracts.AnyDTO.Error("缺少用户姓名");
            }
            if (string.IsNullOrWhiteSpace(appId))
            {
                return Contracts.AnyDTO.Error("缺少程序标识");
            }
            model.LoginName = model.LoginName.Trim();
            model.JobNumber = model.JobNumber.Trim();
            model.Password = model.Password.Trim();
            model.DisplayName = model.DisplayName.Trim();
            var sysUserAccess = new DBAccess.SysUserAccess(DBFactory.KernelFactory.Value.Context);
            // Uniqueness is checked on the trimmed values, so " bob " collides with an existing
            // "bob".
            if (sysUserAccess.CheckLoginName(model.LoginName))
            {
                return Contracts.AnyDTO.Error("登录账号不允许重复");
            }
            if (sysUserAccess.CheckJobNumber(model.JobNumber))
            {
                return Contracts.AnyDTO.Error("用户工号不允许重复");
            }

            // A new GUID string becomes the key. The typed password is then replaced by its ToMD5
            // hash, so the inserted record holds the hash rather than the text.
            model.ID = Guid.NewGuid().ToString();
            model.LoginType = 0;
            model.Password = model.Password.ToMD5("utf-8");
            sysUserAccess.Insert(model);

            //分配应用-用户
            {
                // The membership row takes the ID assigned above. RenderEBII and RenderEBUI fill
                // it from model before it is saved.
                var appUser = new DBAccess.Entities.App_User()
                {
                    UserID = model.ID,
                    AppID = appId
                };
                RenderEBII(appUser, model);
                RenderEBUI(appUser, model);
                var appUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
                appUserAccess.Insert(appUser);
            }

            //分配应用-角色-用户
            
            var appRoleUserAccess = new DBAccess.AppRoleUserAccess(DBFactory.KernelFactory.Value.Context);
            if (!string.IsNullOrWhiteSpace(assignRoles))
            {
                // Each comma-separated entry becomes one App_Role_User row exactly as written,
                // with no trimming and no removal of repeats. A blank or null assignRoles adds no
                // roles.
                string[] roles = assignRoles.Split(",");
                foreach (var roleId in roles.ToArray())
                {
                    var appRoleUser = new DBAccess.Entities.App_Role_User
                    {
                        AppID = appId,
                        RoleID = roleId,
                        UserID = model.ID
                    };
                    RenderEBII(appRoleUser, model);
                    RenderEBUI(appRoleUser, model);
                    appRoleUserAccess.Insert(appRoleUser);
                }
            }

            //分配组织-用户
            var organizeUserAccess = new DBAccess.OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
            if (!string.IsNullOrWhiteSpace(assignOrganizations))
            {
                // Organizations follow the same rule: one SSO_OrganizationUser row per
                // comma-separated entry, none when the string is blank.
                string[] organizes = assignOrganizations.Split(",");
                foreach (var organId in organizes.ToArray())
                {
                    var organizeUser = new DBAccess.Entities.SSO_OrganizationUser
                    {
                        OrganId = organId,
                        UserId = model.ID
                    };
                    RenderEBII(organizeUser, model);
                    RenderEBUI(organizeUser, model);
                    organizeUserAccess.Insert(organizeUser);
                }
            }

            return Contracts.AnyDTO.Success("操作成功");
        }

        /// <summary>
        /// Updates a user's account fields and replaces their role links in the given app and all
        /// their organization links. The password is not touched here. The duplicate checks let the
        /// login name and job number match the user's own current record.
        /// </summary>
        public Contracts.AnyDTO Mod(DBAccess.Entities.Sys_User model, string appId, string assignRoles, string assignOrganizations)
        {
            if (string.IsNullOrWhiteSpace(model.ID))
            {
                return Contracts.AnyDTO.Error("缺少用户标识");
            }
            if (string.IsNullOrWhiteSpace(model.LoginName))
            {
                return Contracts.AnyDTO.Error("缺少登录账号");
            }
            if (string.IsNullOrWhiteSpace(model.JobNumber))
            {
                return Contracts.AnyDTO.Error("缺少用户工号");
            }
            if (string.IsNullOrWhiteSpace(model.DisplayName))
            {
                return Contracts.AnyDTO.Error("缺少用户姓名");
            }
            model.LoginName = model.LoginName.Trim();
            model.JobNumber = model.JobNumber.Trim();
            model.DisplayName = model.DisplayName.Trim();
            var sysUserAccess = new DBAccess.SysUserAccess(DBFactory.KernelFactory.Value.Context);
            var oldUser = sysUserAccess.Single(model.ID);
            if (oldUser == null)
            {
                return Contracts.AnyDTO.Error("用户记录不存在");
            }
            var sysUser = sysUserAccess.GetSingleByLoginName(model.LoginName);
            // A match with the same ID is the user being edited, so keeping an unchanged login
            // name passes.
            if (sysUser != null && sysUser.ID != oldUser.ID)
            {
                return Contracts.AnyDTO.Error("登录账号不允许重复");
            }
            var sysUser1 = sysUserAccess.GetSingleByJobNumber(model.JobNumber);
            if (sysUser1 != null && sysUser1.ID != oldUser.ID)
            {
                return Contracts.AnyDTO.Error("用户工号不允许重复");
            }
            oldUser.LoginName = model.LoginName;
            oldUser.JobNumber = model.JobNumber;
            oldUser.DisplayName = model.DisplayName;
            oldUser.HandleTel = model.HandleTel;
            oldUser.Status = model.Status;
            // Only the fields listed above are copied onto the stored record before the update;
            // everything else on oldUser keeps its stored value.
            RenderEBUI(oldUser, model);
            sysUserAccess.Update(oldUser);

            //分配应用-角色-用户
            var appRoleUserAccess = new DBAccess.AppRoleUserAccess(DBFactory.KernelFactory.Value.Context);
            // Existing role links for this user in this app are removed first. An empty
            // assignRoles therefore leaves the user with no roles in the app, while links in other
            // apps stay.
            appRoleUserAccess.DelOfUser(appId, new string[] { oldUser.ID });
            if (!string.IsNullOrWhiteSpace(assignRoles))
            {
                string[] roles = assignRoles.Split(",");
                foreach (var roleId in roles.ToArray())
                {
                    var appRoleUser = new DBAccess.Entities.App_Role_User
                    {
                        AppID = appId,
                        RoleID = roleId,
                        UserID = oldUser.ID
                    };
                    RenderEBII(appRoleUser, model);
                    RenderEBUI(appRoleUser, model);
                    appRoleUserAccess.Insert(appRoleUser);
                }
            }

            //分配组织-用户
            var organizeUserAccess = new DBAccess.OrganizeUserAccess(DBFactory.KernelFactory.Value.Context);
            // Organization links are cleared for the user with no app filter, then rebuilt from
            // assignOrganizations.
            organizeUserAccess.DelOrganOfUser(model.ID);
            if (!string.IsNullOrWhiteSpace(assignOrganizations))
            {
                string[] organizes = assignOrganizations.Split(",");
                foreach (var organId in organizes.ToArray())
                {
                    var organizeUser = new DBAccess.Entities.SSO_OrganizationUser
                    {
                        OrganId = organId,
                        UserId = model.ID
                    };
                    RenderEBII(organizeUser, model);
                    RenderEBUI(organizeUser, model);
                    organizeUserAccess.Insert(organizeUser);
                }
            }

            return Contracts.AnyDTO.Success("操作成功");
        }

        public List<DBAccess.Entities.App_Role_User> GetAppRoleUserList(string appId, string userId)
        {
            var appRoleUserAccess = new DBAccess.AppRoleUserAccess(DBFactory.KernelFactory.Value.Context);
            return appRoleUserAccess.GetListByUserId(appId, userId);
        }

        /// <summary>
        /// Lets a user edit their own display name and phone. Unlike Mod, the name is not trimmed,
        /// and the login name, job number and status are left alone.
        /// </summary>
        public Contracts.AnyDTO ModAppCurrentUser(DBAccess.Entities.Sys_User model)
        {
            if (string.IsNullOrWhiteSpace(model.ID))
            {
                return Contracts.AnyDTO.Error("缺少用户标识");
            }
            if (string.IsNullOrWhiteSpace(model.DisplayName))
            {
                return Contracts.AnyDTO.Error("缺少用户姓名");
            }
            var sysUserAccess = new DBAccess.SysUserAccess(DBFactory.KernelFactory.Value.Context);
            var oldUser = sysUserAccess.Single(model.ID);
            if (oldUser == null)
            {
                return Contracts.AnyDTO.Error("用户记录不存在");
            }

            oldUser.DisplayName = model.DisplayName;
            oldUser.HandleTel = model.HandleTel;
            RenderEBUI(oldUser, model);
            sysUserAccess.Update(oldUser);
            return Contracts.AnyDTO.Success("操作成功");
        }

        /// <summary>
        /// Changes a password after checking the old one: model.Password carries the old password
        /// and password the new one. The old value is hashed with ToMD5 and compared with the
        /// stored hash; neither value is trimmed here, unlike in Add.
        /// </summary>
        public Contracts.AnyDTO ModAppCurrentUserPassword(DBAccess.Entities.Sys_User model, string password)
        {
            if (string.IsNullOrWhiteSpace(model.ID))
            {
                return Contracts.AnyDTO.Error("缺少用户标识");
            }
            if (string.IsNullOrWhiteSpace(model.Password))
            {
                return Contracts.AnyDTO.Error("缺少用户密码");
            }
            if (string.IsNullOrWhiteSpace(password))
            {
                return Contracts.AnyDTO.Error("缺少新密码");
            }
            var sysUserAccess = new DBAccess.SysUserAccess(DBFactory.KernelFactory.Value.Context);
            var oldUser = sysUserAccess.Single(model.ID);
            if (oldUser == null)
            {
                return Contracts.AnyDTO.Error("用户记录不存在");
            }

            model.Password = model.Password.ToMD5("utf-8");
            if (model.Password != oldUser.Password)
            {
                return Contracts.AnyDTO.Error("原始密码输入错误");
            }
            oldUser.Password = password.ToMD5("utf-8");
            // LastUpdatePWDTime records local time from DateTime.Now.
            oldUser.LastUpdatePWDTime = DateTime.Now;
            RenderEBUI(oldUser, model);
            sysUserAccess.Update(oldUser);
            return Contracts.AnyDTO.Success("操作成功");
        }

        public Contracts.AnyDTO ResetPassword(DBAccess.Entities.Sys_User model)
        {
            if (string.IsNullOrWhiteSpace(model.ID))
            {
                return Contracts.AnyDTO.Error("缺少用户标识");
            }
            var sysUserAccess = new DBAccess.SysUserAccess(DBFactory.KernelFactory.Value.Context);
            var oldUser = sysUserAccess.Single(model.ID);
            if (oldUser == null)
            {
                return Contracts.AnyDTO.Error("用户记录不存在");
            }

            // The new password is the first eight characters of a GUID string, which are eight hex
            // digits with no hyphen, such as 3f2a9c1e. Only its hash is stored, and the plain
            // value goes back in the success message.
            var password = Guid.NewGuid().ToString().Substring(0, 8);
            oldUser.Password = password.ToMD5("utf-8");
            oldUser.LastUpdatePWDTime = DateTime.Now;
            RenderEBUI(oldUser, model);
            sysUserAccess.Update(oldUser);
            return Contracts.AnyDTO.Success($"用户密码已重置为：" + password);
        }

        /// <summary>
        /// Removes one or more users, given as comma-separated ids, from an app. For each id it
        /// deletes the App_User row for that app if present and removes the user's role links in
        /// that app. The Sys_User records themselves stay in place.
        /// </summary>
        public Contracts.AnyDTO Delete(string id, string appId = "")
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return Contracts.AnyDTO.Error("缺少用户标识");
            }
            if (string.IsNullOrWhiteSpace(appId))
            {
                return Contracts.AnyDTO.Error("缺少程序编号");
            }
            string[] ids = id.Split(',');
            if (string.IsNullOrEmpty(appId))
            {
                var appUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
                appUserAccess.DelOfUser(ids);
                var appRoleUserAccess = new DBAccess.AppRoleUserAccess(DBFactory.KernelFactory.Value.Context);
                appRoleUserAccess.DelOfUser(ids);
            }
            else
            {
                // A fresh access object is made for each id. An id with no membership still has
                // its role links in the app cleared.
                foreach (var kvid in ids)
                {
                    var appUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
                    var entity = appUserAccess.GetSingle(kvid, appId);
                    if (entity != null)
                    {
                        appUserAccess.Delete(entity);
                    }
                    var appRoleUserAccess = new DBAccess.AppRoleUserAccess(DBFactory.KernelFactory.Value.Context);
                    appRoleUserAccess.DelOfUser(appId, new string[] { kvid });
                }
            }

            return Contracts.AnyDTO.Success("操作成功");
        }

        /// <summary>
        /// Adds the membership only when GetSingle finds no row for this user and app, so repeating
        /// the call with the same pair inserts once and reports success both times.
        /// </summary>
        public Contracts.AnyDTO Active(DBAccess.Entities.App_User model)
        {
            if (string.IsNullOrWhiteSpace(model.UserID))
            {
                return Contracts.AnyDTO.Error("缺少用户标识");
            }
            if (string.IsNullOrWhiteSpace(model.AppID))
            {
                return Contracts.AnyDTO.Error("缺少程序编号");
            }
            var appUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
            var entity = appUserAccess.GetSingle(model.UserID, model.AppID);
            if (entity == null)
            {
                appUserAccess.Insert(model);
            }
            return Contracts.AnyDTO.Success("操作成功");
        }

        /// <summary>
        /// Asks SysUserAccess for a job number and returns it as the DTO's data; the 10000 is
        /// passed through unchanged.
        /// </summary>
        public Contracts.AnyDTO GenerateCode()
        {
            var model = new DBAccess.SysUserAccess(DBFactory.KernelFactory.Value.Context);
            var key = model.GenerateJobNumber(10000);
            return Contracts.AnyDTO.Success("操作成功", key);
        }

        /// <summary>
        /// Lists every app membership of a user; a blank id yields an empty list without a query.
        /// </summary>
        public List<DBAccess.Entities.App_User> GetAllByUserId(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                return new List<DBAccess.Entities.App_User>();
            }
            var appUserAccess = new DBAccess.AppUserAccess(DBFactory.KernelFactory.Value.Context);
            return appUserAccess.GetListByUserId(userId);
        }
    }
}

/*
 * Serves the system-management back office: user and role maintenance within an app, menu and
 * organization trees, the signed-in user's own profile and password, and the message center. Each
 * public method resolves the service it needs through Kernel.ServiceFinder on every call, so the
 * module holds no state of its own between requests. Write endpoints pass the incoming entity
 * through RenderInputBaseModel before the service sees it, then wrap the service result with
 * AjaxResult.ByDto. Read endpoints wrap their data with AjaxResult.Success. Paged lists build a
 * SystemManageIndexModel whose Pager goes to the service and whose Results carry the rows back;
 * the current user is read from Context.Session or CurOnline, depending on the endpoint.
 */
using DrabeNex.DccService.Framework.AI.TemplateBuilder;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Kernel.CSharpCore;
using DrabeNex.DccService.KernelModules.SystemManage.Admin.Model;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccService.KernelModules.SystemManage.Admin
{
    /// <summary>
    /// Every public method below carries the same authorization attribute with the three user types
    /// User, Admin and SupperAdmin, so changing who may call one endpoint means editing that
    /// endpoint's own attribute.
    /// </summary>
    [MADescription("系统配置，管理后台<br>系统首页-api接口<br>AppUser(用户管理)<br>AppRole(角色管理)")]
    public class SystemManageModule : BaseKernelModule
    {
        /// <summary>
        /// 获取约定代码接口
        /// </summary>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult GenerateCode()
        {
            // The service's result object goes straight to ByDto, so success, failure and any
            // message are decided inside AppUserService, not here.
            var entity = Kernel.ServiceFinder.GetService<AppUserService>().GenerateCode();
            return AjaxResult.ByDto(entity);
        }
        /// <summary>
        /// 系统用户分页列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="appId"></param>
        /// <param name="kw"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysuserIndex(int? pageIndex, int? pageSize, string appId, string kw, int? status)
        {
            // The index model is built from the nullable paging arguments. Its Pager is handed to
            // the service together with the filters, and the returned rows become Results; null is
            // passed for the last filter argument.
            var model = new SystemManageIndexModel(pageIndex, pageSize);
            model.Results = Kernel.ServiceFinder.GetService<AppUserService>().GetAppUserList(model.Pager, appId,
                kw, status, null);
            return AjaxResult.Success(model);
        }

        /// <summary>
        /// 系统用户详细
        /// </summary>
        /// <param name="id"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysuserDetail(string id, string appId)
        {
            // Both ids are required, and a blank value stops the method with an error result
            // before any service is resolved.
            if (string.IsNullOrWhiteSpace(id))
            {
                return AjaxResult.Error("缺少用户Id");
            }
            if (string.IsNullOrWhiteSpace(appId))
            {
                return AjaxResult.Error("缺少用户Id");
            }

            // The user is loaded by id alone; appId only scopes the role lookup below, while
            // organizations are fetched for the user without regard to the app.
            var user = Kernel.ServiceFinder.GetService<UserService>().GetUserById(id);
            if (user == null)
            {
                return AjaxResult.Error("缺少用户信息");
            }
            var appUserRole = Kernel.ServiceFinder.GetService<AppUserService>().GetAppRoleUserList(appId, id);
            var orgList = Kernel.ServiceFinder.GetService<UserService>().GetOrganListByUserId(id);
            // The reply flattens the user into a few scalar fields plus two id lists: the role ids
            // the user holds in this app and the ids of the user's organizations.
            return AjaxResult.Success(new
            {
                user.ID,
                user.LoginName,
                user.JobNumber,
                user.DisplayName,
                user.HandleTel,
                user.Status,
                AssignRoles = appUserRole.Select(t => t.RoleID).ToList(),
                AssignOrganizations = orgList.Select(t => t.ID).ToList(),
            });
        }
        /// <summary>
        /// 系统用户添加
        /// </summary>
        /// <param name="model"></param>
        /// <param name="appId"></param>
        /// <param name="assignRoles">分配角色</param>
        /// <param name="assignOrganizations">分配机构</param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysuserAdd(Sys_User model, string appId, string assignRoles, string assignOrganizations)
        {
            // The assignRoles and assignOrganizations strings are forwarded unparsed, so their
            // format is whatever AppUserService.Add accepts.
            RenderInputBaseModel(model);
            var rst = Kernel.ServiceFinder.GetService<AppUserService>().Add(model, appId, assignRoles, assignOrganizations);
            return AjaxResult.ByDto(rst);
        }
        /// <summary>
        /// 系统用户修改
        /// </summary>
        /// <param name="model"></param>
        /// <param name="appId"></param>
        /// <param name="assignRoles">分配角色</param>
        /// <param name="assignOrganizations">分配机构</param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysuserMod(Sys_User model, string appId, string assignRoles, string assignOrganizations)
        {
            // Mirrors SysuserAdd step for step and differs only in calling Mod, so a change to the
            // input handling of one normally belongs in both.
            RenderInputBaseModel(model);
            var rst = Kernel.ServiceFinder.GetService<AppUserService>().Mod(model, appId, assignRoles, assignOrganizations);
            return AjaxResult.ByDto(rst);
        }
        /// <summary>
        /// 系统用户重置密码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysuserResetPassword(Sys_User model)
        {
            // The entity is prepared the same way as in the add and edit paths before the service
            // resets the password.
            RenderInputBaseModel(model);
            var rst = Kernel.ServiceFinder.GetService<AppUserService>().ResetPassword(model);
            var entity = AjaxResult.ByDto(rst);
            // Assigning Code after ByDto replaces whatever code ByDto derived from the service
            // result, so this endpoint answers with code 1000 whatever the reset returned.
            entity.Code = 1000;
            return entity;
        }
        /// <summary>
        /// 系统用户删除
        /// </summary>
        /// <param name="id"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysuserDelete(string id, string appId)
        {
            // No input model is involved, so RenderInputBaseModel is not called; id and appId
            // reach the service unchecked, and blank values are left for AppUserService.Delete to
            // handle.
            var rst = Kernel.ServiceFinder.GetService<AppUserService>().Delete(id, appId);
            return AjaxResult.ByDto(rst);
        }

        /// <summary>
        /// 系统用户修改-启用或禁用
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysuserActive(App_User model)
        {
            // Takes an App_User rather than a Sys_User; it is prepared the same way and handed to
            // Active, which changes the enabled state.
            RenderInputBaseModel(model);
            var rst = Kernel.ServiceFinder.GetService<AppUserService>().Active(model);
            return AjaxResult.ByDto(rst);
        }

        /// <summary>
        /// 系统用户列表（下拉绑定辅助）
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult AppUserSelect(string appId)
        {
            // The account list is returned whole and unpaged, which suits drop-down binding.
            var list = Kernel.ServiceFinder.GetService<AppUserService>().GetAppUserAccountList(appId);
            return AjaxResult.Success(list);
        }

        /// <summary>
        /// 系统角色列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="appId"></param>
        /// <param name="kw"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysroleIndex(int? pageIndex, int? pageSize, string appId, string kw)
        {
            // Same paging pattern as SysuserIndex, applied to roles and with no status filter.
            var model = new SystemManageIndexModel(pageIndex, pageSize);
            model.Results = Kernel.ServiceFinder.GetService<AppRoleService>().GetAppRoleList(model.Pager, appId, kw);

            return AjaxResult.Success(model);
        }
        /// <summary>
        /// 系统角色详细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysroleDetail(string id)
        {
            // The role and its assigned users are fetched in two separate calls with the same id.
            // The reply carries PermissionSources as the service returns it plus the ids of the
            // assigned users.
            var role = Kernel.ServiceFinder.GetService<AppRoleService>().GetSingle(id);
            var appRoleUser = Kernel.ServiceFinder.GetService<AppRoleService>().GetAppRoleAssignUsers(id);
            return AjaxResult.Success(new
            {
                role.ID,
                role.Name,
                role.Status,
                role.PermissionSources,
                AssignUsers = appRoleUser.Select(t => t.UserID).ToList(),
            });
        }

        /// <summary>
        /// 系统角色添加
        /// </summary>
        /// <param name="model"></param>
        /// <param name="permissions">前端GenerateAppMenu方法无返回值，故叠加参数传递权限</param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysroleAdd(App_Role model, string permissions)
        {
            RenderInputBaseModel(model);
            // Trimming keeps surrounding spaces out of stored names, for example " Editors " is
            // saved as "Editors"; Name must be non-null here because Trim is called on it
            // directly.
            model.Name = model.Name.Trim();
            var rst = Kernel.ServiceFinder.GetService<AppRoleService>().Add(model, permissions);
            return AjaxResult.ByDto(rst);
        }
        /// <summary>
        /// 系统角色修改
        /// </summary>
        /// <param name="model"></param>
        /// <param name="permissions">前端GenerateAppMenu方法无返回值，故叠加参数传递权限</param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysroleMod(App_Role model, string permissions)
        {
            RenderInputBaseModel(model);
            // Same trimming as SysroleAdd, so a role renamed through Mod is stored the same way as
            // one created through Add.
            model.Name = model.Name.Trim();
            var rst = Kernel.ServiceFinder.GetService<AppRoleService>().Mod(model, permissions);
            return AjaxResult.ByDto(rst);
        }
        /// <summary>
        /// 角色分配用户保存
        /// </summary>
        /// <param name="model"></param>
        /// <param name="AssignUsers"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysroleAssignUsers(App_Role model, string AssignUsers)
        {
            RenderInputBaseModel(model);
            // The user list travels as one string, AssignUsers, while the role model tells the
            // service which role the list is saved against.
            var rst = Kernel.ServiceFinder.GetService<AppRoleService>().AssignUsers(model, AssignUsers);
            return AjaxResult.ByDto(rst);
        }
        /// <summary>
        /// 系统角色删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult SysroleDelete(string id)
        {
            // The id is forwarded as is, and any check on its value happens inside
            // AppRoleService.Delete.
            var rst = Kernel.ServiceFinder.GetService<AppRoleService>().Delete(id);
            return AjaxResult.ByDto(rst);
        }
        /// <summary>
        /// 系统角色列表（下拉辅助）
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult AppRoleSelect(string appId)
        {
            // Unlike SysroleIndex, this calls the overload that takes appId and a fixed second
            // argument of 1 with no pager, so the whole filtered list comes back at once.
            var list = Kernel.ServiceFinder.GetService<AppRoleService>().GetAppRoleList(appId, 1);
            return AjaxResult.Success(list);
        }
        /// <summary>
        /// 获取所有的应用菜单
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult AppMenuSelect(string appId)
        {
            // Menus are mapped to CommonTreeNode one at a time and then nested by BuildTree, so
            // the client receives a tree rather than a flat list; null is passed as the second
            // filter of ListMenusByAppId.
            var menus = Kernel.ServiceFinder.GetService<AppService>().ListMenusByAppId(appId, null);
            var list = menus.Select(CommonTreeNode.ToCommonTreeNode).ToList();
            var tree = CommonTreeNode.BuildTree(list);
            return AjaxResult.Success(tree, "操作成功");
        }
        /// <summary>
        /// 获取当前应用人员的APP菜单
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult UserAppMenus(string appId)
        {

            // Starting from an empty list means a request without a session user gets a successful
            // empty array rather than an error.
            var urls = new List<object>();
            var userId = Context.Session?.UserId;
            if (!string.IsNullOrWhiteSpace(userId))
            {
                var menus = Kernel.ServiceFinder.GetService<AppService>().GetUserAppMenu(appId, userId);
                // Only ID, MenuName and MenuUrl are projected, and ToList<object> is needed so the
                // anonymous items fit the List<object> declared above.
                urls = menus.Select(t => new
                {
                    t.ID,
                    t.MenuName,
                    t.MenuUrl
                }).ToList<object>();
            }

            return AjaxResult.Success(urls);
        }
        /// <summary>
        /// 获取所有的机构树
        /// </summary>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult AppOrganizationSelect()
        {
            // Same flat-to-tree conversion as AppMenuSelect, applied to the full organization list
            // with no filter.
            var menus = Kernel.ServiceFinder.GetService<UserService>().GetOrganList();
            var list = menus.Select(CommonTreeNode.ToCommonTreeNode).ToList();
            var tree = CommonTreeNode.BuildTree(list);
            return AjaxResult.Success(tree, "操作成功");
        }
        /// <summary>
        /// 获取当前用户系统设置
        /// </summary>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult AppCurrentUser(string appId = "")
        {
            // The user id comes from CurOnline, not Context.Session; when it is missing the empty
            // string is passed to GetUserById, and a null result becomes the error below.
            var userId = this.CurOnline?.UserId ?? "";
            var dto = Kernel.ServiceFinder.GetService<UserService>().GetUserById(userId);
            if (dto == null)
            {
                return AjaxResult.Error("缺少用户信息");
            }
            var model = SysUserAppInfoModel.ToModel(dto);
            // Role and organization ids are filled only when appId is given; with the default
            // empty appId the model keeps whatever SysUserAppInfoModel.ToModel set for those
            // lists.
            if (!string.IsNullOrWhiteSpace(appId))
            {
                var appUserRole = Kernel.ServiceFinder.GetService<AppUserService>().GetAppRoleUserList(appId, dto.ID);
                var orgList = Kernel.ServiceFinder.GetService<UserService>().GetOrganListByUserId(userId);
                model.AssignRoles = appUserRole.Select(t => t.RoleID).ToList();
                model.AssignOrganizations = orgList.Select(t => t.ID).ToList();
            }
            return AjaxResult.Success(model);
        }
        /// <summary>
        /// 系统用户修改(当前个人中心登陆用户)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult AppCurrentUserMod(Sys_User model)
        {
            var userId = this.CurOnline?.UserId ?? "";
            if (string.IsNullOrWhiteSpace(userId)) { return AjaxResult.Error("用户登录已过期，请重新登录"); }
            // The session's user id is written over model.ID before the entity is prepared, so the
            // ID sent in the request is not what the service receives.
            model.ID = userId;
            RenderInputBaseModel(model);
            var rst = Kernel.ServiceFinder.GetService<AppUserService>().ModAppCurrentUser(model);
            return AjaxResult.ByDto(rst);
        }
        /// <summary>
        /// 个人设置--修改密码
        /// </summary>
        /// <param name="oldPassword"></param>
        /// <param name="password"></param>
        /// <param name="repassword"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult AppCurrentUserModPassword(string oldPassword, string password, string repassword)
        {
            var userId = this.CurOnline?.UserId ?? "";
            if (string.IsNullOrWhiteSpace(userId)) { return AjaxResult.Error("用户登录已过期，请重新登录"); }
            // Checks run in order: session, then blank fields, then mismatch, and each returns
            // before the service is resolved.
            if (string.IsNullOrWhiteSpace(oldPassword) || string.IsNullOrWhiteSpace(password) || string.IsNullOrWhiteSpace(repassword))
            {
                return AjaxResult.Error("当前密码/新设密码/确认密码不能为空");
            }
            // Comparison is exact and case-sensitive, so "Secret1" against "secret1" returns the
            // mismatch error.
            if (password != repassword)
            {
                return AjaxResult.Error("新设密码与确认密码不一致");
            }
            // The old password travels in model.Password, while the new one goes to
            // ModAppCurrentUserPassword as a separate argument.
            var model = new Sys_User { ID = userId, Password = oldPassword };
            RenderInputBaseModel(model);
            var rst = Kernel.ServiceFinder.GetService<AppUserService>().ModAppCurrentUserPassword(model, password);
            return AjaxResult.ByDto(rst);
        }
        /// <summary>
        /// 消息中心-分页列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sourceKernel"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult MessageIndex(int? pageIndex, int? pageSize, int? sourceKernel, int? type)
        {
            var model = new SystemManageIndexModel(pageIndex, pageSize);
            // Unlike the console endpoints, no blank check is made here, so a missing session user
            // reaches GetPage as null.
            var userId = Context.Session?.UserId;
            var list = Kernel.ServiceFinder.GetService<MessageService>().GetPage(model.Pager, userId, sourceKernel, type);
            // Results is filled item by item so each message can be reshaped: static
            // MessageService helpers turn source, type and level into display text, and AddTime is
            // formatted with a 24-hour clock, so 2:05:09 PM shows as 14:05:09.
            foreach (var item in list)
            {
                var msgType = MessageService.GetMessageType(item.SourceKernel, item.Type);
                var msgLevel = MessageService.GetMessageLevel(item.Level);
                var obj = new
                {
                    ID = item.ID,
                    Type = item.Type,
                    TypeMsg = msgType,
                    Level = item.Level,
                    LevelMsg = msgLevel,
                    Title = item.Title,
                    Content = item.Content,
                    RelationID = item.RelationID,
                    AddTime = item.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                };
                model.Results.Add(obj);
            }
            return AjaxResult.Success(model);
        }
        /// <summary>
        /// 消息中心-顶部消息总数
        /// </summary>
        /// <param name="sourceKernel">消息来源</param>
        /// <param name="topNumber"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult ConsoleMessageTotal(int? sourceKernel, int topNumber)
        {
            var userId = Context.Session?.UserId;
            // Without a session user only Total is returned, without the read and unread fields.
            if (string.IsNullOrWhiteSpace(userId)) { return AjaxResult.Success(new { Total = 0 }); }
            // A zero or negative topNumber falls back to 15, so 0 becomes 15 while 20 stays 20.
            topNumber = topNumber <= 0 ? 15 : topNumber;
            // The total is computed with the same user, source and topNumber as the list below,
            // and null is passed for the type filter.
            var total = Kernel.ServiceFinder.GetService<MessageService>().GetMessageCount(userId,
                sourceKernel, null, topNumber);

            // The top `total` messages are fetched and each counts as read when
            // SingleByUserIdAndMessageId finds a record, one lookup per message. For example, a
            // total of 15 with 4 records found gives ReadTotal 4 and UnreadTotal 11.
            var readTotal = Kernel.ServiceFinder.GetService<MessageService>().GetListTop(userId, sourceKernel, null, total)
                .Count(t => Kernel.ServiceFinder.GetService<MessageService>().SingleByUserIdAndMessageId(t.ID, userId) != null);
            return AjaxResult.Success(new
            {
                Total = total,
                ReadTotal = readTotal,
                UnreadTotal = total - readTotal
            });
        }
        /// <summary>
        /// 消息中心-顶部消息列表
        /// </summary>
        /// <param name="sourceKernel">消息来源</param>
        /// <param name="topNumber"></param>
        /// <returns></returns>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult ConsoleMessage(int? sourceKernel, int topNumber)
        {
            var model = new List<object>();
            var userId = Context.Session?.UserId;
            // Without a session user the empty list is returned as a success, matching
            // UserAppMenus.
            if (string.IsNullOrWhiteSpace(userId)) { return AjaxResult.Success(model); }
            // Same fallback to 15 as ConsoleMessageTotal, so both endpoints default to the same
            // window of messages.
            topNumber = topNumber <= 0 ? 15 : topNumber;
            var list = Kernel.ServiceFinder.GetService<MessageService>().GetListTop(userId, sourceKernel, null, topNumber);
            foreach (var item in list)
            {
                var msgType = MessageService.GetMessageType(item.SourceKernel, item.Type);
                var msgLevel = MessageService.GetMessageLevel(item.Level);
                // Called with the message id first and the user id second, matching
                // ConsoleMessageTotal; a non-null result sets IsRead to true.
                var readTime = Kernel.ServiceFinder.GetService<MessageService>().SingleByUserIdAndMessageId(item.ID, userId);
                var obj = new
                {
                    ID = item.ID,
                    Type = item.Type,
                    TypeMsg = msgType,
                    Level = item.Level,
                    LevelMsg = msgLevel,
                    Title = item.Title,
                    Content = item.Content,
                    RelationID = item.RelationID,
                    AddTime = item.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    IsRead=readTime!= null,
                };
                model.Add(obj);
            }

            return AjaxResult.Success(model);
        }
    }
}

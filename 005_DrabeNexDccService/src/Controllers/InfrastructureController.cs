/*
 * Serves the admin console's infrastructure pages and their AJAX endpoints: system settings,
 * kernels and VM packaging, users, roles, organizations, menu resources, applications,
 * dictionaries, cache, scheduled jobs and per-module action logs. Page actions build a view model,
 * call RenderOutputBaseModel and fill it from services resolved on each call through
 * Kernel.ServiceFinder. Underscore-prefixed actions check posted input, stamp entities through
 * RenderInputBaseModel, call a service and wrap the outcome with AjaxResult or DTOResult. A failed
 * input check returns an AjaxResult error with code 500 before any service is touched. Most write
 * actions then record the change through LogAct, and many do so only after the service result
 * passes a success check. Kernel and VM data is read from OSRuntime's in-memory
 * KernelConfigCollection rather than from a service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.Dtos;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DrabeNex.DccService.Controllers
{
    /// <summary>
    /// 基础设施控制器
    /// </summary>
    public class InfrastructureController : DrabeNex.DccService.Extends.BaseController
    {
        #region 系统配置管理

        /// <summary>
        /// 系统配置
        /// </summary>
        /// <returns></returns>
        [Description("系统设置页")]
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult Setting()
        {
            // The settings page needs one complete Sys_Info object even on a fresh system, so
            // every missing piece below is filled in before the view renders.
            var model = new Models.Infrastructure.SettingModel();
            RenderOutputBaseModel(model);

            // SingleInfo returns the single stored settings record; when none exists yet, an empty
            // entity stands in so the form can still render and be posted back to _Setting.
            model.Result = Kernel.ServiceFinder.GetService<SysInfoService>().SingleInfo() ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Info();

            // Each nested configuration section is created when absent so the view can bind its
            // fields without null checks. These defaults exist only in the view model and nothing
            // is saved here.
            if (model.Result.Wechat == null) model.Result.Wechat = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.WechatConfig();
            if (model.Result.Email == null) model.Result.Email = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.EmailInfo();
            if (model.Result.IO == null) model.Result.IO = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.IOConfig();
            if (model.Result.SMS == null) model.Result.SMS = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.SMSInfo();
            if (model.Result.SysAuth == null) model.Result.SysAuth = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.SysAuthInfo();

            // The full role list feeds the role choices on the settings form.
            model.Roles = Kernel.ServiceFinder.GetService<UserService>().GetAllRoleList();
            return View(model);
        }

        /// <summary>
        /// 提交保存基本设置
        /// </summary>
        /// <returns></returns>
        [Description("提交保存基本设置")]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _Setting(DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Info info)
        {
            // The system name is the only required field, so a post with an empty name is rejected
            // before anything is read or written.
            if (string.IsNullOrEmpty(info.Name)) return Json(AjaxResult.Error("缺少系统名称", 500));

            // The stored record is read before saving only so the log entry below can use its ID
            // when the posted form carries none.
            var curInfo = Kernel.ServiceFinder.GetService<SysInfoService>().SingleInfo();
            // When work management is switched on (value 1) without a token, a fresh GUID in "N"
            // format (32 hex digits, no dashes) becomes the token. An existing token is kept, and
            // nothing is generated while the feature stays off.
            if (info.WorkManagementEnabled == 1 && string.IsNullOrEmpty(info.WorkManagementToken))
            {
                info.WorkManagementToken = Guid.NewGuid().ToString("N");
            }
            // The whole posted object is handed to SaveApp, so any field the form omits is saved
            // as the model binder left it.
            Kernel.ServiceFinder.GetService<SysInfoService>().SaveApp(info);
            // Prefers the stored record's ID and falls back to the posted ID, which covers the
            // first save when no record existed yet.
            LogAct("系统设置", "Sys_Info", "edit", curInfo?.ID ?? info.ID, "修改配置信息");
            return Json(AjaxResult.Success("保存成功"));
        }

        /// <summary>
        /// 更换SaaS通讯私钥
        /// </summary>
        /// <returns></returns>
        [Description("更换SaaS通讯私钥")]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _ChangePrivateKey()
        {
            // The key pair is written into the stored settings record, so settings must have been
            // saved at least once through _Setting.
            var info = Kernel.ServiceFinder.GetService<SysInfoService>().SingleInfo();
            if (info == null) return Json(AjaxResult.Error("请先保存配置信息", 500));
            // A SaaS domain must already be configured. The null-conditional read also rejects the
            // case where the SysAuth section itself is missing.
            if (string.IsNullOrEmpty(info.SysAuth?.Domain)) return Json(AjaxResult.Error("请先设置SaaS服务端信息及授权信息", 500));

            // Generates a 2048-bit RSA pair. Item1 is used as the private key and Item2 as the
            // public key in the assignments below.
            var keyPair = RSAUtitlity.GenRSAKeyPair(2048);
            if (info.SysAuth == null) info.SysAuth = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.SysAuthInfo();
            info.SysAuth.PrivateKey = keyPair.Item1;
            info.SysAuth.PublicKey = keyPair.Item2;

            // Both keys replace the old pair in one save of the whole settings record. Anything
            // that still holds the previous public key no longer matches the new private key.
            Kernel.ServiceFinder.GetService<SysInfoService>().SaveApp(info);
            LogAct("系统设置", "Sys_Info", "edit", info.ID, "修改系统设置中的通讯吗秘钥");
            return Json(AjaxResult.Success("更新成功"));
        }

        #endregion

        #region 内核管理

        /// <summary>
        /// 内核管理页
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Description("内核管理页")]
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult KernelIndex(string kw, Int32? pageIndex, Int32? pageSize = 12)
        {
            // The model receives the raw paging arguments; pageSize defaults to 12 when the query
            // string omits it.
            var model = new Models.Infrastructure.KernelIndexModel(kw, pageIndex, pageSize);
            RenderOutputBaseModel(model);

            // Kernel configurations are held in memory by OSRuntime, so filtering and paging run
            // over that collection rather than a database query.
            var query = OSRuntime.KernelConfigCollection.AsQueryable();
            if (!string.IsNullOrEmpty(kw))
            {
                // Matching uses string.Contains over in-memory objects, so it is ordinal and
                // case-sensitive.
                query = query.Where(w => w.Name.Contains(kw));
            }
            // The total is counted after the keyword filter and before paging, so the pager
            // reflects every matching kernel.
            model.Pager.Total = query.Count();

            // Skip is (pageIndex - 1) * pageSize: page 3 with size 12 skips 24 and takes 12. If
            // pageIndex is null the nullable product is null and GetValueOrDefault makes it 0, so
            // the first page is shown; a null pageSize takes 12.
            query = query.Skip(((pageIndex - 1) * pageSize).GetValueOrDefault()).Take(pageSize ?? 12);
            model.Results = query.ToList();
            return View(model);
        }

        /// <summary>
        /// 内核虚拟机管理页
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="kw"></param>
        /// <returns></returns>
        [Description("内核虚拟机管理页")]
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult KernelVMIndex(string kernel, string kw)
        {
            var model = new Models.Infrastructure.KernelVMIndexModel();
            // The keyword goes to the view through ViewBag; the VM list itself is not filtered
            // here.
            ViewBag.kw = kw;
            RenderOutputBaseModel(model);

            // An unknown or empty kernel name yields an empty KernelConfig so the view renders
            // with no VMs instead of failing.
            model.Result = OSRuntime.KernelConfigCollection.FirstOrDefault(w => w.Name == kernel) ?? new KernelConfig();
            return View(model);
        }

        /// <summary>
        /// 更改虚拟机状态
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="vm"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("更改虚拟机状态")]
        public JsonResult _KernelVMStatus(string kernel, string vm, int status)
        {
            // Both the kernel name and the VM name are required, since the VM is looked up inside
            // the matching kernel's VMS list.
            if (string.IsNullOrEmpty(kernel)) return Json(AjaxResult.Error("缺少内核标识", 500));
            if (string.IsNullOrEmpty(vm)) return Json(AjaxResult.Error("缺少虚拟机标识", 500));

            var kernelConfig = OSRuntime.KernelConfigCollection.FirstOrDefault(w => w.Name == kernel);
            if (kernelConfig == null) return Json(AjaxResult.Error("内核配置不存在", 500));

            var vmConfig = kernelConfig.VMS.FirstOrDefault(w => w.Name == vm);
            if (vmConfig == null) return Json(AjaxResult.Error("虚拟机配置不存在", 500));

            // Changes the Enabled flag on the VM object held in OSRuntime's collection. Status 1
            // enables it and any other value disables it.
            vmConfig.Enabled = status == 1;

            // The log entry is keyed by the kernel name and does not record which VM or which
            // state was chosen.
            LogAct("内核管理", "Sys_Info", "edit", kernelConfig.Name, "修改虚拟机使用状态");
            return Json(AjaxResult.Success("调整成功"));
        }

        /// <summary>
        /// 打包虚拟机运行文件
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="vm"></param>
        /// <returns></returns>
        public JsonResult PackageVM(string kernel, string vm)
        {
            // Both the kernel and the named VM must exist in the runtime configuration before any
            // file work starts.
            var kernelConfig = OSRuntime.KernelConfigCollection.FirstOrDefault(w => w.Name == kernel);
            if (kernelConfig == null) return Json(AjaxResult.Error("内核配置不存在", 500));
            if (kernelConfig.VMS.FirstOrDefault(w => w.Name == vm) == null) return Json(AjaxResult.Error("虚拟机配置不存在", 500));

            try
            {
                // The VM root is "vms" one level above the application base directory when
                // VMContainerRoot is blank, otherwise "vms" under VMContainerRoot. GetFullPath
                // resolves the ".." so later paths and checks use an absolute location.
                string vmRoot = Path.GetFullPath(string.IsNullOrWhiteSpace(OSRuntime.Config.VMContainerRoot)
                    ? Path.Combine(AppContext.BaseDirectory, $"..{Path.DirectorySeparatorChar}", "vms")
                    : Path.Combine(OSRuntime.Config.VMContainerRoot, "vms"));
                if (!Directory.Exists(vmRoot)) return Json(AjaxResult.Error("缺少虚拟机运行文件", 500));

                // The "vmt" folder is the template for every VM package. Without it there is
                // nothing to copy, so the request fails with the same message as a missing root.
                string templateDir = Path.Combine(vmRoot, "vmt");
                if (!Directory.Exists(templateDir)) return Json(AjaxResult.Error("缺少虚拟机运行文件", 500));

                // The template is copied into vms/{kernel}/{vm} before zipping, so the archive
                // holds the template files merged with whatever that VM folder already contains.
                string vmDir = Path.Combine(vmRoot, kernel, vm);
                FileUtility.CopyDir(templateDir, vmDir);

                // The zip goes under wwwroot/cache so it can be fetched through the returned
                // "/cache/..." URL; the folder is created on first use.
                string cacheDir = Path.Combine(AppContext.BaseDirectory, "wwwroot", "cache");
                if (!Directory.Exists(cacheDir))
                {
                    Directory.CreateDirectory(cacheDir);
                }

                // The archive is named after the VM alone, so packaging the same VM name again
                // overwrites the earlier zip.
                string fileName = vm + ".zip";
                string zipPath = Path.Combine(cacheDir, fileName);
                ZipHelper.CreateZip(vmDir, zipPath, false);

                // The client gets the file name and the web path to download it from.
                var result = new
                {
                    FileName = fileName,
                    FilePath = "/cache/" + fileName
                };
                return Json(AjaxResult.Success(result));
            }
            catch (Exception ex)
            {
                // Any exception from copying or zipping becomes an error result carrying the
                // exception message, so the action does not throw for file-system failures.
                return Json(AjaxResult.Error("虚拟机文件打包失败:" + ex.Message, 500));
            }
        }

        #endregion


        #region 用户管理

        /// <summary>
        /// 用户查询列表页
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        [Description("用户查询列表页")]
        public ActionResult UserIndex(string kw, string roleID, string organID, Int32? status, Int32? pageIndex, Int32? pageSize)
        {
            // The model holds the filter values and a pager, and the service fills the pager
            // totals while returning the current page.
            var model = new Models.Infrastructure.UserIndexModel(kw, roleID, organID, status, pageIndex, pageSize);

            model.Results = Kernel.ServiceFinder.GetService<UserService>().PageUserListOfRoleOrOrgan(model.Pager, status, kw, roleID, organID);
            // When filtering by role, the role is loaded so the page can show which role is
            // selected. An unknown ID gives an empty Sys_Role.
            if (!string.IsNullOrEmpty(roleID)) model.Role = Kernel.ServiceFinder.GetService<UserService>().SingleRole(roleID) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Role();

            RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 用户信息页
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        [Description("用户信息页")]
        public ActionResult UserInfo(string id, bool isCopy = false)
        {
            Models.Infrastructure.UserInfoModel model = new Models.Infrastructure.UserInfoModel();
            RenderOutputBaseModel(model);

            // Without an ID the page opens as an empty form for a new user, and no organs, roles
            // or data areas are loaded.
            if (!string.IsNullOrEmpty(id))
            {
                if (isCopy)
                {
                    // With isCopy set, the user is first duplicated using the "copy_" prefix and
                    // the current operator's ID and name, and the rest of the action then loads
                    // the new copy instead of the source.
                    id = Kernel.ServiceFinder.GetService<UserService>().CopyUser(id, "copy_", model.CurOnline.UserId, model.CurOnline.Username).ResultData.ID;
                    // If the copy produced no ID, a bare model is returned without the base output
                    // data rendered above.
                    if (id == null) return View(new Models.Infrastructure.UserInfoModel());
                }
                // A missing user becomes an empty Sys_User, and its empty ID then skips the
                // related lookups below.
                model.Result = Kernel.ServiceFinder.GetService<UserService>().GetUserById(id) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_User();
                if (!string.IsNullOrEmpty(model.Result.ID))
                {
                    // Each pair of calls loads what the user already has (UserOrgans, UserRoles)
                    // and a second list (Organs, Roles) from the ByUserId methods for the same
                    // user.
                    model.UserInfo = Kernel.ServiceFinder.GetService<UserService>().SingleUserInfoByUserId(id) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_UserInfo();
                    model.UserOrgans.AddRange(Kernel.ServiceFinder.GetService<UserService>().GetOrgansOfUser(id));
                    model.Organs.AddRange(Kernel.ServiceFinder.GetService<UserService>().GetOrganListByUserId(id));

                    model.UserRoles.AddRange(Kernel.ServiceFinder.GetService<UserService>().GetRolesOfUser(id));
                    model.Roles.AddRange(Kernel.ServiceFinder.GetService<UserService>().GetRoleListByUserId(id));
                }
                // Enabled data areas are loaded whenever an ID was given, even if the user itself
                // was not found. The empty array is passed as the filter argument.
                model.DataAreaList = Kernel.ServiceFinder.GetService<DataAreaService>().GetEnabledDataAreaList(new string[0]);
            }
            return View(model);
        }


        /// <summary>
        /// 保存用户基本信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("保存用户基本信息")]
        public JsonResult _UserInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_User model)
        {
            // A display name is required for both create and update.
            if (string.IsNullOrEmpty(model.DisplayName)) return Json(AjaxResult.Error("缺少姓名", 500));
            // Actual area paths are rebuilt from the selected logical data areas. When none are
            // selected, ActualAreaPaths keeps whatever value arrived with the post.
            if (model.LogicalDataAreaIds != null && model.LogicalDataAreaIds.Count > 0)
            {
                // The list starts fresh, so old paths are never merged with the new ones.
                model.ActualAreaPaths = new List<string>();
                foreach (string logicalDataAreaId in model.LogicalDataAreaIds)
                {
                    var logicalDataArea = Kernel.ServiceFinder.GetService<DataAreaService>().SingleDataAreaByCode(logicalDataAreaId);
                    // Unknown logical area codes and unknown actual area codes are skipped
                    // silently rather than failing the save.
                    if (logicalDataArea == null) continue;

                    foreach (var areaCode in logicalDataArea.AreaCodes ?? new List<string>())
                    {
                        var actualArea = Kernel.ServiceFinder.GetService<DataAreaService>().SingleAreasByAreaCode(areaCode);
                        if (actualArea == null) continue;

                        // The chain returned for an area is reversed before joining, so a returned
                        // order is flipped. Example: [c3, c2, c1] becomes "|c1|c2|c3", always with
                        // a leading "|".
                        var areas = Kernel.ServiceFinder.GetService<DataAreaService>().GetActualArearRations(actualArea.AreaCode);
                        areas.Reverse();

                        model.ActualAreaPaths.Add($"|{string.Join("|", areas.Select(w => w.AreaCode))}");
                    }
                }

            }

            // A non-empty ID means update, an empty ID means create.
            if (!string.IsNullOrEmpty(model.ID))
            {
                // Job numbers must be unique; on update the user's own ID is excluded so keeping
                // the same number passes.
                if (!string.IsNullOrEmpty(model.JobNumber) && Kernel.ServiceFinder.GetService<UserService>().IsExistsUserJobNumber(model.JobNumber, model.ID)) return Json(AjaxResult.Error("用户工号已存在,请更换", 500));
                RenderInputBaseModel(model, true);
                Kernel.ServiceFinder.GetService<UserService>().UpdateUser(model, false, true);
                return Json(AjaxResult.Success("修改成功"));
            }
            else
            {
                // A password is required only when creating; whitespace-only input counts as
                // missing, and leading or trailing spaces are trimmed before saving.
                if (string.IsNullOrWhiteSpace(model.Password)) return Json(AjaxResult.Error("缺少登录密码", 500));
                model.Password = model.Password.Trim();
                RenderInputBaseModel(model, true);
                // On create no ID is excluded, so any existing user holding the job number blocks
                // the new one.
                if (!string.IsNullOrEmpty(model.JobNumber) && Kernel.ServiceFinder.GetService<UserService>().IsExistsUserJobNumber(model.JobNumber, "")) return Json(AjaxResult.Error("用户工号已存在,请更换", 500));
                // The result DTO from AddUser is returned as is. The 10000 argument is passed
                // through unchanged.
                var result = Kernel.ServiceFinder.GetService<UserService>().AddUser(model, 10000);
                return DTOResult(result);
            }
        }

        /// <summary>
        /// 保存用户个人信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("保存用户个人信息")]
        public JsonResult _UserPersonalInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_UserInfo model)
        {
            // Personal info is a separate record from the user account; an ID means update,
            // otherwise a new record is added.
            if (!string.IsNullOrEmpty(model.ID))
            {
                RenderInputBaseModel(model, true);
                Kernel.ServiceFinder.GetService<UserService>().UpdateUserInfo(model);
                return Json(AjaxResult.Success("修改成功"));
            }
            else
            {
                RenderInputBaseModel(model, true);
                Kernel.ServiceFinder.GetService<UserService>().AddUserInfo(model);
                // After AddUserInfo the model's ID is returned, so the page can switch to update
                // mode for later saves.
                var result = new { ID = model.ID };
                return Json(AjaxResult.Success(result, "保存成功!"));
            }
        }

        /// <summary>
        /// 重置用户密码
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("重置用户密码")]
        public JsonResult _UserResetPwd(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少用户标识", 500));
            // The EntityBase built for the current request is passed to the service along with the
            // user ID, and the service result is returned unchanged.
            EntityBase curLog = RenderInputBaseModel();
            var result = Kernel.ServiceFinder.GetService<UserService>().ChangeUserPassword(id, curLog);
            return DTOResult(result);
        }

        /// <summary>
        /// 更改用户状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("更改用户状态")]
        public JsonResult _UserStatus(string id, Int32 status)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少用户标识", 500));
            // The status value goes to the service untouched; no range check happens here.
            EntityBase curLog = RenderInputBaseModel();
            var result = Kernel.ServiceFinder.GetService<UserService>().ChangeUserStatus(id, status, curLog);
            return DTOResult(result);
        }

        /// <summary>
        /// 给指定用户添加角色
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("给指定用户添加角色")]
        public JsonResult _SetUserRole(string ids, string userid)
        {
            // ids is passed as one string and handed unsplit to SetUserRole, so its format is
            // whatever that service expects.
            if (string.IsNullOrEmpty(ids) || string.IsNullOrEmpty(userid)) return Json(AjaxResult.Error("缺少参数", 500));
            EntityBase curLog = RenderInputBaseModel();
            AnyDTO result = Kernel.ServiceFinder.GetService<UserService>().SetUserRole(userid, ids, curLog);
            return DTOResult(result);
        }

        /// <summary>
        /// 批量设置用户角色
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("批量设置用户角色")]
        public JsonResult _batchSetUserRole(string ids)
        {
            // Applies the same role IDs to every user returned by GetAllUsers.
            if (string.IsNullOrEmpty(ids)) return Json(AjaxResult.Error("缺少参数", 500));
            EntityBase curLog = RenderInputBaseModel();
            var users = Kernel.ServiceFinder.GetService<UserService>().GetAllUsers();
            // Each user's result is ignored, so the action reports success even if some
            // assignments failed.
            foreach (var user in users)
            {
                Kernel.ServiceFinder.GetService<UserService>().SetUserRole(user.ID, ids, curLog);
            }
            return Json(AjaxResult.Success("已执行"));
        }

        /// <summary>
        /// 给指定用户增加组织
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _SetUserOrgan(string ids, string userid)
        {
            // Like role assignment, the organization IDs are handed on as a single unsplit string.
            if (string.IsNullOrEmpty(ids) || string.IsNullOrEmpty(userid)) return Json(AjaxResult.Error("缺少参数", 500));
            EntityBase curLog = RenderInputBaseModel();
            AnyDTO result = Kernel.ServiceFinder.GetService<UserService>().SetUserOrgan(userid, ids, curLog);
            return DTOResult(result);
        }

        /// <summary>
        /// 移除指定用户的指定角色
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("移除指定用户的指定角色")]
        public JsonResult _RemoveUserRole(string ids, string userid)
        {
            if (string.IsNullOrEmpty(ids) || string.IsNullOrEmpty(userid)) return Json(AjaxResult.Error("缺少参数", 500));
            // Unlike the other write actions here, no operator entity is passed and no log entry
            // is written.
            AnyDTO result = Kernel.ServiceFinder.GetService<UserService>().UnSetUserRole(userid, ids);
            return DTOResult(result);
        }

        /// <summary>
        /// 移除指定用户的指定组织
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _RemoveUserOrgan(string ids, string userid)
        {
            if (string.IsNullOrEmpty(ids) || string.IsNullOrEmpty(userid)) return Json(AjaxResult.Error("缺少参数", 500));
            EntityBase curLog = RenderInputBaseModel();
            AnyDTO result = Kernel.ServiceFinder.GetService<UserService>().UnSetUserOrgan(userid, ids);
            return DTOResult(result);
        }

        /// <summary>
        /// 角色查询列表页
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Description("角色查询列表页")]
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult RoleIndex(string kw, Int32? pageIndex, Int32? pageSize)
        {
            Models.Infrastructure.RoleIndexModel model = new Models.Infrastructure.RoleIndexModel(kw, pageIndex, pageSize);
            // The service fills model.Pager with totals while returning the current page of roles.
            model.Results = Kernel.ServiceFinder.GetService<UserService>().PageRoleList(model.Pager, kw);
            RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 角色详情编辑页
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        [Description("角色详情编辑页")]
        public ActionResult RoleInfo(string id, string copyfromid)
        {
            Models.Infrastructure.RoleInfoModel model = new Models.Infrastructure.RoleInfoModel();
            RenderOutputBaseModel(model);

            // With an ID the page edits an existing role; with only copyfromid it prefills a new
            // role from another one; with neither it is a blank form.
            if (!string.IsNullOrEmpty(id))
            {
                model.Result = Kernel.ServiceFinder.GetService<UserService>().SingleRole(id) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Role();
                if (!string.IsNullOrEmpty(model.Result.ID))
                {
                    // The member list is replaced only when the service returns one, so a null
                    // keeps the model's default.
                    var roleUsers = Kernel.ServiceFinder.GetService<UserService>().GetUserListOfRole(id);
                    if (roleUsers != null) model.RoleUsers = roleUsers;

                    // Every menu becomes a tree node, and a node is pre-checked when its ID is in
                    // the role's ResourceIdList. The tree is built only for an existing role, not
                    // for a copy.
                    var menus = Kernel.ServiceFinder.GetService<FrameService>().GetMenus();
                    model.MenuTreeList.AddRange(menus.Select(o =>
                    {
                        return new Models.JSTreeNode()
                        {
                            id = o.ID,
                            pId = o.MenuParentId,
                            name = o.MenuTitle,
                            DataId = o.ID,
                            IsCheck = model.Result.ResourceIdList.Contains(o.ID)
                        };
                    }));
                }
            }
            else if (!string.IsNullOrEmpty(copyfromid))
            {
                model.Result = Kernel.ServiceFinder.GetService<UserService>().SingleRole(copyfromid) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Role();
                // A copy gets a prefixed name and an empty ID, so posting the form to _RoleInfo
                // creates a new role instead of overwriting the source.
                model.Result.Name = "[复制]" + model.Result.Name;
                model.Result.ID = string.Empty;
            }

            // Logical data areas are loaded in every case so the data-range choices are always
            // available.
            model.LogicalDataAreas = Kernel.ServiceFinder.GetService<DataAreaService>().ListDataArea();

            return View(model);
        }

        /// <summary>
        /// 保存角色信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("提交保存角色信息")]
        public JsonResult _RoleInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Role model)
        {
            if (string.IsNullOrEmpty(model.Name)) return Json(AjaxResult.Error("缺少角色名称", 500));

            if (!string.IsNullOrEmpty(model.ID))
            {
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<UserService>().UpateRole(model);
                // The log entry is written only when the result matches the enum's Success value.
                if (result.CheckSuccess(AjaxReturnValueEnum.Success.ToString())) LogAct("角色管理", "Sys_Role", "edit", model.ID, "修改角色信息");
                return DTOResult(result);
            }
            else
            {
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<UserService>().AddRole(model);
                // Logged as "add" with the model's ID after AddRole returns.
                if (result.CheckSuccess(AjaxReturnValueEnum.Success.ToString())) LogAct("角色管理", "Sys_Role", "add", model.ID, "新增角色信息");
                return DTOResult(result);
            }
        }

        /// <summary>
        /// 设定角色可访问的菜单资源
        /// </summary>
        /// <param name="id"></param>
        /// <param name="menuids"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("设定角色可访问的菜单资源")]
        public JsonResult _SetRoleRes(string id, string menuids)
        {
            // Both the role ID and at least one menu ID are required, so this action cannot clear
            // every menu of a role.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(menuids))
            {
                return Json(AjaxResult.Error("缺少参数", 500));
            }

            EntityBase curLog = RenderInputBaseModel();
            // menuids is a comma-separated list, e.g. "a,b,c" becomes three entries. Empty
            // segments are kept as empty strings.
            var result = Kernel.ServiceFinder.GetService<UserService>().SetRoleRes(id, menuids.Split(',').ToArray(), curLog);
            // Success here is checked against the "200" code, unlike the enum-based checks used by
            // the role save actions.
            if (result.CheckSuccess("200")) LogAct("角色管理", "Sys_Role", "edit", id, "设置角色的菜单资源");
            return DTOResult(result);
        }

        /// <summary>
        /// 清除角色可以访问的请求资源设定
        /// </summary>
        /// <param name="id"></param>
        /// <param name="resource"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("清除角色可以访问的请求资源设定")]
        public JsonResult _DelRolePermissionResource(string id, string resource)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(resource))
            {
                return Json(AjaxResult.Error("缺少参数", 500));
            }
            // The resource is lower-cased with the invariant culture, so the service always
            // receives lower-case text however the client sent it.
            resource = resource.ToLowerInvariant();

            EntityBase curLog = RenderInputBaseModel();
            var result = Kernel.ServiceFinder.GetService<UserService>().DelRolePermissionResource(id, resource, curLog);
            if (result.CheckSuccess("200")) LogAct("角色管理", "Sys_Role", "edit", id, "移除角色的请求资源");
            return DTOResult(result);
        }

        /// <summary> 
        /// 设置角色可以访问的请求资源
        /// </summary>
        /// <param name="id"></param>
        /// <param name="resource"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("设置角色可以访问的请求资源")]
        public JsonResult _SetRolePermissionResource(string id, string resource)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(resource))
            {
                return Json(AjaxResult.Error("缺少参数", 500));
            }
            // Lower-cased the same way as in the removal action, so setting and removing the same
            // path pass identical text.
            resource = resource.ToLowerInvariant();

            EntityBase curLog = RenderInputBaseModel();
            var result = Kernel.ServiceFinder.GetService<UserService>().SetRolePermissionResource(id, resource, curLog);
            if (result.CheckSuccess("200")) LogAct("角色管理", "Sys_Role", "edit", id, "修改角色的请求资源");
            return DTOResult(result);
        }

        /// <summary>
        /// 设定角色可访问的业务范围
        /// </summary>
        /// <param name="id"></param>
        /// <param name="dataAreaCodes"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("设定角色可访问的业务范围")]
        public JsonResult _SetRoleDataAreaCodes(string id, string dataAreaCodes)
        {
            // Only the role ID is required; missing or empty codes send an empty list instead of
            // rejecting the request.
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少参数", 500));

            List<string> areaCodes = new List<string>();
            if (!string.IsNullOrEmpty(dataAreaCodes))
            {
                // Codes are comma-separated, e.g. "A1,B2" gives ["A1", "B2"].
                areaCodes = dataAreaCodes.Split(',').ToList<string>();
            }

            EntityBase curLog = RenderInputBaseModel();
            AnyDTO result = Kernel.ServiceFinder.GetService<UserService>().SetRoleDataAreaCodes(id, areaCodes, curLog);
            if (result.CheckSuccess("200")) LogAct("角色管理", "Sys_Role", "edit", id, "修改角色数据访问区域");
            return DTOResult(result);
        }

        /// <summary>
        /// 删除指定的角色
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("删除指定的角色")]
        public JsonResult _RoleDel(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少角色标识", 500));

            // Deletion is delegated entirely to the service, and the log is written only on a
            // "200" result.
            var result = Kernel.ServiceFinder.GetService<UserService>().DeleteRole(id);
            if (result.CheckSuccess("200")) LogAct("角色管理", "Sys_Role", "del", id, "删除角色信息");
            return DTOResult(result);
        }

        /// <summary>
        /// 更改角色状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("更改角色状态")]
        public JsonResult _RoleStatus(string id, System.Int32 status)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少角色标识", 500));

            EntityBase curLog = RenderInputBaseModel();
            // The status value is passed through without validation.
            var result = Kernel.ServiceFinder.GetService<UserService>().ChangeRoleStatus(id, status, curLog);
            if (result.CheckSuccess(AjaxReturnValueEnum.Success.ToString())) LogAct("角色管理", "Sys_Role", "edit", id, "修改角色使用状态");
            return DTOResult(result);
        }

        /// <summary>
        /// 根据关键词获取角色列表
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        [Description("根据关键词获取角色列表")]
        public ActionResult _GetRoleList(string kw, Int32? pageIndex, Int32? pageSize)
        {
            PageInfo pageInfo = new PageInfo();
            // A missing or non-positive page index becomes 1. A page size outside 2..50 becomes
            // 20, e.g. 1 or 80 both become 20, while 2 and 50 are kept.
            if (!pageIndex.HasValue || pageIndex < 1) pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50) pageSize = 20;
            pageInfo.PageIndex = pageIndex.Value;
            pageInfo.PageSize = pageSize.Value;

            // The service fills pageInfo.Total and PageCount, which are copied into the pager
            // block of the response.
            var users = Kernel.ServiceFinder.GetService<UserService>().PageRoleList(pageInfo, kw, null);

            var result = new
            {
                resultList = users,
                pager = new
                {
                    Total = pageInfo.Total,
                    PageCount = pageInfo.PageCount
                }
            };
            return Json(AjaxResult.Success(result, "获取成功"));
        }

        /// <summary>
        /// 获取匹配指定关键词的用户列表
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        [Description("获取匹配指定关键词的用户列表")]
        public ActionResult _GetAllUsers(string kw, Int32? pageIndex, Int32? pageSize)
        {
            PageInfo pageInfo = new PageInfo();
            // The same clamping as the role list: page index at least 1, page size 2..50 or else
            // 20.
            if (!pageIndex.HasValue || pageIndex < 1) pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50) pageSize = 20;
            pageInfo.PageIndex = pageIndex.Value;
            pageInfo.PageSize = pageSize.Value;

            var users = Kernel.ServiceFinder.GetService<UserService>().PageUsedUsers(pageInfo, kw);

            var result = new
            {
                resultList = users,
                pager = new
                {
                    Total = pageInfo.Total,
                    PageCount = pageInfo.PageCount
                }
            };
            return Json(AjaxResult.Success(result, "获取成功"));
        }

        /// <summary>
        /// 删除指定用户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("删除指定用户")]
        public JsonResult _DelUserByID(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少ID", 500));

            // Accepts one ID or a comma-separated list; a single ID simply gives a one-element
            // array.
            string[] sArray = id.Split(',');
            var result = Kernel.ServiceFinder.GetService<UserService>().DeleteMultipleUser(sArray);
            return DTOResult(result);
        }

        /// <summary>
        /// 获取指定角色的菜单资源信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("获取指定角色的菜单资源信息")]
        public JsonResult _GetRoleResInfo(string id)
        {
            // An empty or unknown role ID returns success with an empty list rather than an error.
            List<DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Menu> result = new List<DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Menu>();

            if (!string.IsNullOrEmpty(id))
            {
                id = id.Trim();
                var role = Kernel.ServiceFinder.GetService<UserService>().SingleRole(id);
                if (role != null)
                {
                    // Each resource ID of the role is resolved to its menu, and IDs with no
                    // matching menu are skipped, so the list can be shorter than ResourceIdList.
                    foreach (var resourceId in role.ResourceIdList)
                    {
                        var menu = Kernel.ServiceFinder.GetService<FrameService>().SingleMenu(resourceId);
                        if (menu != null)
                        {
                            result.Add(menu);
                        }
                    }
                }
            }

            return Json(AjaxResult.Success(result));
        }

        #endregion

        #region 组织管理


        /// <summary>
        /// 组织管理
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult OrganIndex()
        {
            var model = new Models.Infrastructure.OrganInfoModel();

            // Builds a flat node list for the organization tree: roots first, then all other
            // organizations.
            var list = Kernel.ServiceFinder.GetService<UserService>().GetOrganList();

            if (list != null)
            {
                // An organization counts as a root when its ParentId is empty or "-1", and every
                // root node is given pId "-1" whichever of the two it had.
                list.Where(p => string.IsNullOrEmpty(p.ParentId) || p.ParentId == "-1").Select(p =>
                    new Models.JSTreeNode()
                    {
                        id = p.ID,
                        name = p.Name,
                        pId = "-1",
                        open = true
                    }).ToList().ForEach(p_node =>
                    {
                        model.Nodes.Add(p_node);
                    });

                // Root IDs are collected so the second pass adds each remaining organization
                // exactly once with its real ParentId.
                var topIds = list.Where(p => string.IsNullOrEmpty(p.ParentId) || p.ParentId == "-1").Select(p => p.ID);

                list.Where(p => !topIds.Contains(p.ID))
                    .Select(p =>
                    new Models.JSTreeNode()
                    {
                        id = p.ID,
                        name = p.Name,
                        pId = p.ParentId,
                        open = true
                    }).ToList().ForEach(s_node =>
                    {
                        model.Nodes.Add(s_node);
                    });
            }


            RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 保存并更新组织信息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _OrganInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.SSO_Organization model)
        {
            // A department name is required for both create and update.
            if (string.IsNullOrEmpty(model.Name)) return Json(AjaxResult.Error("缺少部门名称", 500));
            if (!string.IsNullOrEmpty(model.ID))
            {
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<UserService>().UpdateOrgan(model);
                // The update is logged together with the JSON of the entity the service returned.
                this.LogAct<string>("组织管理", "SSO_Organization", EnumLogActType.edit.ToString(), model.ID, "修改组织信息", JsonHelper.ToJson(result.ResultData, null));

                // The edit response carries the parent ID from the service result, so the client
                // sees the parent as actually stored.
                var curResult = new
                {
                    IsEdit = true,
                    Name = model.Name,
                    ParentId = result.ResultData.ParentId
                };
                return Json(AjaxResult.Success(curResult));
            }
            else
            {
                RenderInputBaseModel(model, true);
                // Department codes are checked for uniqueness only when creating; an empty code
                // skips the check.
                if (!string.IsNullOrEmpty(model.OrganNO) && Kernel.ServiceFinder.GetService<UserService>().SingleOrganByOrganNO(model.OrganNO) != null) return Json(AjaxResult.Error("部门代码已存在", 500));
                Kernel.ServiceFinder.GetService<UserService>().AddOrgan(model);

                // After AddOrgan the model's ID is returned so the client can insert the new node
                // into its tree.
                var curResult = new
                {
                    IsEdit = false,
                    ID = model.ID,
                    Name = model.Name,
                    ParentId = model.ParentId
                };

                LogAct("组织管理", "SSO_Organization", EnumLogActType.add.ToString(), model.ID, "新增组织信息");
                return Json(AjaxResult.Success(curResult));
            }

        }

        /// <summary>
        /// 获取组织列表信息
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult _GetOrganList(string kw, Int32? pageIndex, Int32? pageSize)
        {
            PageInfo pageInfo = new PageInfo();
            if (!pageIndex.HasValue || pageIndex < 1) pageIndex = 1;
            // Organization lists use a default page size of 10 instead of 20, with the same 2..50
            // range.
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50) pageSize = 10;
            pageInfo.PageIndex = pageIndex.Value;
            pageInfo.PageSize = pageSize.Value;

            var users = Kernel.ServiceFinder.GetService<UserService>().GetPageOrganList(pageInfo, kw);

            var result = new
            {
                resultList = users,
                pager = new
                {
                    Total = pageInfo.Total,
                    PageCount = pageInfo.PageCount
                }
            };
            return Json(AjaxResult.Success(result, "获取成功"));
        }

        /// <summary>
        /// 获取指定的组织信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _GetOrganById(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少部门id", 500));

            // The ID is trimmed for the lookup, and an unknown ID is reported as not found or
            // deleted.
            var result = Kernel.ServiceFinder.GetService<UserService>().SingleOrgan(id.Trim());
            if (result == null) return Json(AjaxResult.Error("部门不存在,或已被删除", 500));

            // The default parent label is used when ParentId is "-1", empty, or points to an
            // organization that no longer exists.
            string parentOldName = "顶级目录";
            if (result.ParentId != "-1" && !string.IsNullOrEmpty(result.ParentId))
            {
                var parent = Kernel.ServiceFinder.GetService<UserService>().SingleOrgan(result.ParentId);
                if (parent != null)
                {
                    parentOldName = parent.Name;
                }
            }


            var userlist = Kernel.ServiceFinder.GetService<UserService>().GetUserListByOrganId(id);

            // The response combines the organization's fields, the resolved parent name and its
            // user list.
            var data = new
            {
                ID = result.ID,
                Name = result.Name,
                ParentId = result.ParentId,
                ParentName = parentOldName,
                Desc = result.Desc,
                OrganNO=result.OrganNO,
                OrganOrder=result.OrganOrder,
                Status=result.Status,
                Users = userlist
            };
            return Json(AjaxResult.Success(data));
        }

        /// <summary>
        /// 移除组织
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _DelOrganById(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少部门id", 500));

            // Accepts one ID or a comma-separated list.
            string[] ids = id.Split(',');
            if (ids.Length == 0)
            {
                var result_one = Kernel.ServiceFinder.GetService<UserService>().DeleteOrgan(id.Trim());
                LogAct("组织管理", "SSO_Organization", EnumLogActType.del.ToString(), id, "删除组织信息");
                return DTOResult(result_one);
            }


            // Deletes in the order given and stops at the first failure. Organizations already
            // deleted stay deleted, and no log entry is written for a partial run.
            foreach (var item in ids)
            {
                var result = Kernel.ServiceFinder.GetService<UserService>().DeleteOrgan(item);
                if (!result.CheckSuccess("200"))
                {
                    return Json(AjaxResult.Error(result.Message, 500));
                }
            }
            // The log entry records the whole ID string as posted.
            LogAct("组织管理", "SSO_Organization", EnumLogActType.del.ToString(), id, "删除组织信息");
            return Json(AjaxResult.Success("删除成功"));
        }
        #endregion

        #region 资源管理


        /// <summary>
        /// 菜单资源页
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        [Description("菜单资源页")]
        public ActionResult ResInfo()
        {
            var model = new Models.Infrastructure.ResInfoModel();
            RenderOutputBaseModel(model);

            // Menus come in ascending order, and the tree nodes keep that order.
            var menus = Kernel.ServiceFinder.GetService<FrameService>().GetMenuAscendingList();
            model.Nodes = menus.Select(o =>
            {
                return new Models.JSTreeNode()
                {
                    id = o.ID,
                    pId = o.MenuParentId,
                    name = o.MenuTitle,
                    DataId = o.ID,
                };
            }).ToList();

            return View(model);
        }

        /// <summary>
        /// 保存菜单第三方授权信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("保存菜单第三方授权信息")]
        public JsonResult _AuthkeySet(DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Menu model)
        {
            // Auth keys can only be attached to a menu that already exists, so an empty ID is
            // rejected.
            if (string.IsNullOrEmpty(model.ID)) return Json(AjaxResult.Error("请先保存菜单信息", 500));
            RenderInputBaseModel(model, true);
            var result = Kernel.ServiceFinder.GetService<FrameService>().UpdateMenuAuthKey(model);
            if (result.CheckSuccess(AjaxReturnValueEnum.Success.ToString())) LogAct("资源管理", "Sys_Menu", "edit", model.ID, "修改资源【菜单】的第三方授权信息");
            return DTOResult(result);
        }

        /// <summary>
        /// 获取指定菜单的各项信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("获取指定菜单的各项信息")]
        public JsonResult _GetResInfo(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少必要参数", 500));

            // An unknown ID is reported as not found or deleted.
            var result = Kernel.ServiceFinder.GetService<FrameService>().SingleMenu(id);
            if (result != null)
            {
                // A menu with no parent, or whose parent no longer exists, shows the root-menu
                // label as its parent name.
                var parentOldName = "根菜单";
                if (!string.IsNullOrEmpty(result.MenuParentId))
                {
                    var parentRes = Kernel.ServiceFinder.GetService<FrameService>().SingleMenu(result.MenuParentId);
                    if (parentRes != null)
                    {
                        parentOldName = parentRes.MenuTitle;
                    }
                }
                // The response includes the menu's stored PrivateKey and PublicKey along with its
                // display and layout fields.
                var data = new
                {
                    ID = result.ID,
                    MenuName = result.MenuName,
                    MenuOrder = result.MenuOrder,
                    MenuUrl = result.MenuUrl,
                    FilterUrl = result.FilterUrl,
                    PrivateKey = result.PrivateKey,
                    Group = result.Group,
                    GroupIcon = result.GroupIcon,
                    PublicKey = result.PublicKey,
                    MenuParentId = result.MenuParentId,
                    MenuParentName = parentOldName,
                    MenuTitle = result.MenuTitle,
                    MenuType = result.MenuType,
                    IconType = result.IconType,
                    Target = result.Target,
                    MenuIcon = result.MenuIcon,
                    IsVisible = result.IsVisible,
                    IsDivider = result.IsDivider,
                    IsSystem = result.IsSystem
                };
                return Json(AjaxResult.Success(data));
            }
            else
            {
                return Json(AjaxResult.Error("菜单不存在,或已被删除", 500));
            }
        }

        /// <summary>
        /// 保存菜单信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("保存菜单信息")]
        public JsonResult _ResInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Menu model)
        {
            // Both the internal name and the display title are required.
            if (string.IsNullOrEmpty(model.MenuName) || string.IsNullOrEmpty(model.MenuTitle)) return Json(AjaxResult.Error("缺少必要参数", 500));

            if (!string.IsNullOrEmpty(model.ID))
            {
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<FrameService>().UpdateMenu(model);
                if (result.CheckSuccess(AjaxReturnValueEnum.Success.ToString())) LogAct("资源管理", "Sys_Menu", "edit", model.ID, "修改资源[菜单]信息");
                return DTOResult(result);
            }
            else
            {
                RenderInputBaseModel(model, true);
                // New menus are added with the second argument true; the result is logged as "add"
                // only on success.
                var result = Kernel.ServiceFinder.GetService<FrameService>().AddMenu(model, true);
                if (result.CheckSuccess(AjaxReturnValueEnum.Success.ToString())) LogAct("资源管理", "Sys_Menu", "add", model.ID, "新增资源【菜单】信息");
                return DTOResult(result);
            }
        }

        /// <summary>
        /// 保存菜单操作地址信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("保存菜单操作地址信息")]
        public JsonResult _ResActionInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Menu model)
        {
            // Action addresses can only be saved for an existing menu, so an empty ID is rejected.
            if (string.IsNullOrEmpty(model.ID)) return Json(AjaxResult.Error("请先保存菜单信息", 500));
            RenderInputBaseModel(model, true);
            var result = Kernel.ServiceFinder.GetService<FrameService>().UpdateMenuAction(model);
            if (result.CheckSuccess(AjaxReturnValueEnum.Success.ToString())) LogAct("资源管理", "Sys_Menu", "edit", model.ID, "修改资源【菜单】的操作地址");
            return DTOResult(result);
        }

        /// <summary>
        /// 删除菜单资源
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("删除菜单资源")]
        public JsonResult _ResDel(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少资源Id", 500));

            // Accepts one ID or a comma-separated list.
            string[] ids = id.Split(',');
            if (ids.Length == 0)
            {
                var result_one = Kernel.ServiceFinder.GetService<FrameService>().DeleteMenu(id);
                result_one.CheckSuccess("200");
                return DTOResult(result_one);
            }

            var failed = new List<string>();
            // Unlike organization deletion, every ID is attempted; failures are collected and do
            // not stop the loop.
            foreach (var item in ids)
            {
                var result = Kernel.ServiceFinder.GetService<FrameService>().DeleteMenu(item);
                if (!result.CheckSuccess("200")) failed.Add(result.Message);
            }

            // The deletion is logged whether or not some deletes failed.
            LogAct("资源管理", "Sys_Menu", "del", id, "删除资源【菜单】");
            // Repeated failure messages are reported once, joined with ";". Example: two menus
            // failing with the same message and one with another yields two messages.
            if (failed.Count > 0) return Json(AjaxResult.Error(string.Join(";", failed.Distinct()), 500));
            return Json(AjaxResult.Success("删除成功"));
        }

        /// <summary>
        /// 调整菜单的显示信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="visible"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("调整菜单的显示信息")]
        public JsonResult _ResVisible(string id, int visible)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少角色标识", 500));

            // The visible flag goes to the service as an int without a range check.
            EntityBase curLog = RenderInputBaseModel();
            var result = Kernel.ServiceFinder.GetService<FrameService>().SetMenuVisible(id, visible, curLog);
            if (result.CheckSuccess(AjaxReturnValueEnum.Success.ToString())) LogAct("资源管理", "Sys_Menu", "edit", id, "修改资源【菜单】的可见状态");
            return DTOResult(result);
        }

        /// <summary>
        /// 移动菜单层级信息
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="targetResId"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("移动菜单层级信息")]
        public JsonResult _ResMove(string resId, string targetResId)
        {
            // Both the moved menu and the target menu are required; the service decides how the
            // move is done.
            if (string.IsNullOrEmpty(resId)) return Json(AjaxResult.Error("缺少菜单Id", 500));
            if (string.IsNullOrEmpty(targetResId)) return Json(AjaxResult.Error("目标菜单Id", 500));

            var result = Kernel.ServiceFinder.GetService<FrameService>().MoveMenu(resId, targetResId);
            if (result.CheckSuccess("200"))
            {
                LogAct("资源管理", "Sys_Menu", "edit", resId, "移动资源【菜单】的位置");
            }
            return DTOResult(result);
        }

        /// <summary>
        /// 重排菜单顺序：同一父级下按现有顺序从1重新编号
        /// </summary>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        [Description("重排菜单顺序")]
        public JsonResult _ResRearrange()
        {
            // Renumbers the order of every menu: within each group of siblings sharing a
            // MenuParentId, orders run 1, 2, 3 in the order the ascending list returns them.
            var frame = Kernel.ServiceFinder.GetService<FrameService>();
            // GroupBy keeps the source order inside each group, so a group whose orders were 5, 9
            // and 12 becomes 1, 2 and 3.
            foreach (var siblings in frame.GetMenuAscendingList().GroupBy(m => m.MenuParentId))
            {
                var order = 1;
                foreach (var menu in siblings)
                {
                    menu.MenuOrder = order++;
                    // Every menu is saved even if its order did not change, and the update results
                    // are not checked.
                    frame.UpdateMenu(menu);
                }
            }
            // A single log entry with an empty ID covers the whole renumbering.
            LogAct("资源管理", "Sys_Menu", "edit", "", "重排资源【菜单】的顺序");
            return Json(AjaxResult.Success("重排成功"));
        }

        #endregion

        #region 应用管理

        /// <summary>
        /// 应用列表页
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="status"></param>
        /// <param name="isCore"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppIndex(string kw, Int32? pageIndex, Int32? pageSize, short? status, short? isCore)
        {
            var model = new Models.Infrastructure.AppIndexModel(kw, pageIndex, pageSize);
            // Status and isCore filters pass straight to the service; null means no filter on that
            // field.
            model.Results = Kernel.ServiceFinder.GetService<AppService>().PageApps(model.Pager, kw, status, isCore);
            RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 应用列表页（旧地址）
        /// </summary>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppsIndex() => RedirectToAction(nameof(AppIndex));

        /// <summary>
        /// 应用信息页
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppInfo(string id)
        {
            var model = new Models.Infrastructure.AppInfoModel();
            RenderOutputBaseModel(model);

            // App groups are loaded for the form whether it edits an existing app or creates a new
            // one.
            model.AppGroups = Kernel.ServiceFinder.GetService<AppGroupService>().AllAppGroups(null);
            if (!string.IsNullOrEmpty(id))
            {
                // An unknown ID falls back to an empty App, so the form opens blank.
                model.Result = Kernel.ServiceFinder.GetService<AppService>().SingleApp(id) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.App();
            }
            return View(model);
        }

        /// <summary>
        /// 应用查看页
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppView(string id)
        {
            var model = new Models.Infrastructure.AppInfoModel();
            RenderOutputBaseModel(model);

            if (!string.IsNullOrEmpty(id))
            {
                // Same loading as the app info page, without the group list.
                model.Result = Kernel.ServiceFinder.GetService<AppService>().SingleApp(id) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.App();
            }
            return View(model);
        }

        /// <summary>
        /// 应用资源列表页
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult ResourceList(string id)
        {
            var model = new Models.Infrastructure.AppInfoModel();
            RenderOutputBaseModel(model);

            if (!string.IsNullOrEmpty(id))
            {
                model.Result = Kernel.ServiceFinder.GetService<AppService>().SingleApp(id) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.App();
            }
            return View(model);
        }

        /// <summary>
        /// 应用配置页
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppConfig(string id)
        {
            var model = new Models.Infrastructure.AppInfoModel();
            RenderOutputBaseModel(model);

            if (!string.IsNullOrEmpty(id))
            {
                model.Result = Kernel.ServiceFinder.GetService<AppService>().SingleApp(id) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.App();
            }
            return View(model);
        }

        /// <summary>
        /// 提交保存应用信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.App model)
        {
            // Name and description are always required, and core apps (IsCore 1) must also carry
            // an AppID.
            if (string.IsNullOrEmpty(model.AppName)) return Json(AjaxResult.Error("缺少应用名称", 500));
            if (string.IsNullOrEmpty(model.AppDesc)) return Json(AjaxResult.Error("缺少应用描述", 500));
            if (model.IsCore == 1 && string.IsNullOrEmpty(model.AppID)) return Json(AjaxResult.Error("缺少AppID", 500));

            RenderInputBaseModel(model, true);
            // App names must be unique; the app's own ID is excluded so an update may keep its
            // name.
            if (Kernel.ServiceFinder.GetService<AppService>().IsExistsAppName(model.AppName, model.ID)) return Json(AjaxResult.Error("应用名称已存在,请更换", 500));

            if (!string.IsNullOrEmpty(model.ID))
            {
                Kernel.ServiceFinder.GetService<AppService>().UpdateApp(model);
                return Json(AjaxResult.Success("修改成功"));
            }
            else
            {
                // New apps are always saved with Status 2 whatever status was posted.
                model.Status = 2;
                var result = Kernel.ServiceFinder.GetService<AppService>().AddApp(model);
                // Add success is checked against the literal "Success" code.
                if (!result.CheckSuccess("Success")) return Json(AjaxResult.Error(result.Message, 500));
                return Json(AjaxResult.Success("保存成功!"));
            }
        }

        /// <summary>
        /// 提交保存应用配置
        /// </summary>
        /// <param name="model"></param>
        /// <param name="configs"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppConfig(DrabeNex.DccService.Framework.Core.DBAccess.Entities.App model, string configs)
        {
            // Both an existing app ID and a non-empty config string are required.
            if (string.IsNullOrEmpty(model.ID)) return Json(AjaxResult.Error("缺少应用标识", 500));
            if (string.IsNullOrEmpty(configs)) return Json(AjaxResult.Error("缺少配置信息", 500));

            var configInfo = new Dictionary<string, string>();
            // Configs arrive as "key$value" pairs separated by ";": "host$db1;port$5432" gives
            // host=db1 and port=5432. Items without exactly one "$", such as "flag" or "a$b$c",
            // are skipped.
            foreach (var item in configs.Split(';'))
            {
                string[] pair = item.Split('$');
                if (pair.Length == 2)
                {
                    // Keys must be unique within one post, since Dictionary.Add throws on a
                    // repeated key.
                    configInfo.Add(pair[0], pair[1]);
                }
            }
            // The parsed dictionary replaces the app's whole config set for UpdateAppConfigs.
            model.ConfigInfo = configInfo;

            var result = Kernel.ServiceFinder.GetService<AppService>().UpdateAppConfigs(model);
            return DTOResult(result);
        }

        /// <summary>
        /// 删除应用的指定配置项
        /// </summary>
        /// <param name="id"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _DelAppConfigKey(string id, string key)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少ID", 500));

            // The key is removed from the loaded config only when both the app and the key exist;
            // the config set is then written back through UpdateAppConfigs.
            var app = Kernel.ServiceFinder.GetService<AppService>().SingleApp(id);
            if (app != null && app.ConfigInfo.ContainsKey(key))
            {
                app.ConfigInfo.Remove(key);
            }
            var result = Kernel.ServiceFinder.GetService<AppService>().UpdateAppConfigs(app);
            return DTOResult(result);
        }

        /// <summary>
        /// 更改应用状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppStatus(string id, short status)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少应用标识", 500));

            // The operator entity is built before the existence check, and the status is applied
            // only to an app that still exists.
            EntityBase curLog = RenderInputBaseModel();
            if (Kernel.ServiceFinder.GetService<AppService>().SingleApp(id) != null)
            {
                var result = Kernel.ServiceFinder.GetService<AppService>().ChangeStatus(id, status, curLog);
                return DTOResult(result);
            }
            return Json(AjaxResult.Error("应用不存在或已被删除", 500));
        }

        /// <summary>
        /// 删除指定应用
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _DelAppByIDs(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少ID", 500));

            // Accepts one ID or a comma-separated list, all handed to the service in one call.
            string[] ids = id.Split(',');
            var result = Kernel.ServiceFinder.GetService<AppService>().DeleteMultipleApps(ids);
            return DTOResult(result);
        }

        /// <summary>
        /// 应用菜单资源页
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppResInfo(string appId)
        {
            var model = new Models.Infrastructure.AppResInfoModel();
            RenderOutputBaseModel(model);

            // The page is keyed by the public appId, not the record ID, and shows a message page
            // when it is missing or unknown.
            if (string.IsNullOrEmpty(appId)) return ShowMessagePage("当前页面需要应用的appId", "操作提醒", 500, null, true);

            model.AppInfo = Kernel.ServiceFinder.GetService<AppService>().SingleAppByAppId(appId);
            if (model.AppInfo == null) return ShowMessagePage("应用不存在或已被删除", "操作提醒", 500, null, true);

            // The app's menus become flat tree nodes linked by MenuParentId.
            var menus = Kernel.ServiceFinder.GetService<AppService>().ListMenusByAppId(appId, null);
            if (menus != null)
            {
                model.Nodes.AddRange(menus.Select(o =>
                {
                    return new Models.JSTreeNode()
                    {
                        id = o.ID,
                        pId = o.MenuParentId,
                        name = o.MenuTitle,
                        DataId = o.ID
                    };
                }));
            }
            return View(model);
        }

        /// <summary>
        /// 获取指定应用菜单的各项信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppGetResInfo(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少必要参数", 500));

            // App menus are looked up through AppService, separately from the system menus handled
            // by FrameService.
            var result = Kernel.ServiceFinder.GetService<AppService>().SingleMenu(id);
            if (result != null)
            {
                // A menu with no parent, or whose parent no longer exists, shows the root-menu
                // label.
                var parentOldName = "根菜单";
                if (!string.IsNullOrEmpty(result.MenuParentId))
                {
                    var parentRes = Kernel.ServiceFinder.GetService<AppService>().SingleMenu(result.MenuParentId);
                    if (parentRes != null)
                    {
                        parentOldName = parentRes.MenuTitle;
                    }
                }
                var data = new
                {
                    ID = result.ID,
                    MenuName = result.MenuName,
                    MenuOrder = result.MenuOrder,
                    MenuUrl = result.MenuUrl,
                    MenuParentId = result.MenuParentId,
                    MenuParentName = parentOldName,
                    MenuTitle = result.MenuTitle,
                    MenuType = result.MenuType,
                    IconType = result.IconType,
                    MenuIcon = result.MenuIcon,
                    IsVisible = result.IsVisible,
                    IsDivider = result.IsDivider
                };
                return Json(AjaxResult.Success(data));
            }
            else
            {
                return Json(AjaxResult.Error("菜单不存在,或已被删除", 500));
            }
        }

        /// <summary>
        /// 保存应用菜单信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppResInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.App_Menu model)
        {
            // Both the internal name and the display title are required; an ID selects update over
            // add.
            if (string.IsNullOrEmpty(model.MenuName) || string.IsNullOrEmpty(model.MenuTitle)) return Json(AjaxResult.Error("缺少必要参数", 500));

            if (!string.IsNullOrEmpty(model.ID))
            {
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<AppService>().UpdateMenu(model);
                return DTOResult(result);
            }
            else
            {
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<AppService>().AddMenu(model);
                return DTOResult(result);
            }
        }

        /// <summary>
        /// 保存应用菜单操作地址信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppResActionInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.App_Menu model)
        {
            // Action addresses can only be saved for an existing app menu.
            if (string.IsNullOrEmpty(model.ID)) return Json(AjaxResult.Error("请先保存菜单信息", 500));
            RenderInputBaseModel(model, true);
            var result = Kernel.ServiceFinder.GetService<AppService>().UpdateMenuAction(model);
            return DTOResult(result);
        }

        /// <summary>
        /// 删除应用菜单资源
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppResDel(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少角色标识", 500));
            // Deletes a single menu; unlike _ResDel, the ID is not split.
            var result = Kernel.ServiceFinder.GetService<AppService>().DeleteMenu(id);
            return DTOResult(result);
        }

        /// <summary>
        /// 调整应用菜单的显示信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="visible"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppResVisible(string id, int visible)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少角色标识", 500));

            EntityBase curLog = RenderInputBaseModel();
            // The visible flag passes through unchecked together with the operator entity.
            var result = Kernel.ServiceFinder.GetService<AppService>().SetMenuVisible(id, visible, curLog);
            return DTOResult(result);
        }

        /// <summary>
        /// 移动应用菜单层级信息
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="targetResId"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppResMove(string resId, string targetResId)
        {
            if (string.IsNullOrEmpty(resId)) return Json(AjaxResult.Error("缺少菜单Id", 500));
            if (string.IsNullOrEmpty(targetResId)) return Json(AjaxResult.Error("目标菜单Id", 500));

            // Both IDs are required; the service result is returned unchanged.
            var result = Kernel.ServiceFinder.GetService<AppService>().MoveMenu(resId, targetResId);
            result.CheckSuccess("200");
            return DTOResult(result);
        }

        /// <summary>
        /// 应用菜单备份
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppResBackUp(string appId)
        {
            // The backup is the app's full menu list serialized to JSON and returned as UTF-8
            // bytes. _AppResRestore reads this same format back.
            var menus = Kernel.ServiceFinder.GetService<AppService>().ListMenusByAppId(appId, null);
            string json = JsonHelper.ToJson(menus);
            return new FileStreamResult(new MemoryStream(Encoding.UTF8.GetBytes(json)), "application/octet-stream");
        }

        /// <summary>
        /// 应用菜单还原
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppResRestore(string appId, IFormFile file)
        {
            if (file == null) return Json(AjaxResult.Error("缺少文件", 500));

            string json = string.Empty;
            // The whole upload is read into memory as text before parsing.
            using (StreamReader reader = new StreamReader(file.OpenReadStream()))
            {
                json = reader.ReadToEnd();
                reader.Close();
            }
            // A file that does not parse into a menu list gives null and is reported as a bad
            // format.
            var menus = JsonHelper.ToObject<List<DrabeNex.DccService.Framework.Core.DBAccess.Entities.App_Menu>>(json);
            if (menus != null)
            {
                // Each backed-up menu is written back into the app: updated where it still exists,
                // added where it was removed.
                var service = Kernel.ServiceFinder.GetService<AppService>();
                foreach (var menu in menus)
                {
                    // A given appId overrides the AppId stored in each menu, so a backup from one
                    // app can be restored into another.
                    if (!string.IsNullOrEmpty(appId)) menu.AppId = appId;
                    if (service.SingleMenu(menu.ID) != null) service.UpdateMenu(menu); else service.AddMenu(menu);
                }
                return Json(AjaxResult.Success());
            }
            else
            {
                return Json(AjaxResult.Error("文件格式不正确", 500));
            }
        }

        /// <summary>
        /// 应用更新日志列表页
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="appid"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppUpdateLogIndex(string kw, string appid, Int32? pageIndex, Int32? pageSize)
        {
            var model = new Models.Infrastructure.AppUpdateLogIndexModel(kw, pageIndex, pageSize);
            RenderOutputBaseModel(model);

            // Apps are listed by Status for the selector.
            model.AppList = Kernel.ServiceFinder.GetService<AppService>().GetAllApps().OrderBy(o => o.Status).ToList();
            // Without an appid the first app in the list is used, and with no apps at all the user
            // is sent to the app list page.
            if (string.IsNullOrEmpty(appid))
            {
                var firstApp = model.AppList.FirstOrDefault();
                if (firstApp == null) return Redirect("/Infrastructure/AppIndex");
                appid = firstApp.AppID;
            }

            ViewBag.appid = appid;
            ViewBag.kw = kw;

            // The update logs are paged for the selected appid and keyword.
            model.Results = Kernel.ServiceFinder.GetService<AppService>().PageAppUpdateLogs(model.Pager, appid, kw);
            return View(model);
        }

        /// <summary>
        /// 应用更新日志信息页
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ActionResult AppUpdateLogInfo(string id)
        {
            var model = new Models.Infrastructure.AppUpdateLogInfoModel();
            RenderOutputBaseModel(model);

            // The app list feeds the app selector on the update log form.
            model.AppList = Kernel.ServiceFinder.GetService<AppService>().GetAllApps().OrderBy(o => o.Status).ToList();
            if (!string.IsNullOrEmpty(id))
            {
                // An unknown ID falls back to an empty update log, so the form opens blank.
                model.Result = Kernel.ServiceFinder.GetService<AppService>().SingleAppUpdateLog(id) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.App_UpdateLog();
            }
            return View(model);
        }

        /// <summary>
        /// 提交保存应用更新日志
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppUpdateLogInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.App_UpdateLog model)
        {
            // Title, change log and app are all required for both create and update.
            if (string.IsNullOrEmpty(model.title) || string.IsNullOrEmpty(model.changelog) || string.IsNullOrEmpty(model.AppId)) return Json(AjaxResult.Error("缺少参数", 500));

            if (!string.IsNullOrEmpty(model.ID))
            {
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<AppService>().UpdateAppUpdateLog(model);
                return DTOResult(result);
            }
            else
            {
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<AppService>().AddAppUpdateLog(model);
                return DTOResult(result);
            }
        }

        /// <summary>
        /// 删除应用更新日志
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppUpdateLogDel(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少标识", 500));
            // Accepts one ID or a comma-separated list in a single service call.
            var result = Kernel.ServiceFinder.GetService<AppService>().DeleteMultipleAppUpdateLogs(id.Split(','));
            return DTOResult(result);
        }

        /// <summary>
        /// 应用用户列表页
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="appid"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppUserIndex(string kw, string appid, Int32? pageIndex, Int32? pageSize)
        {
            var model = new Models.Infrastructure.AppUserIndexModel(kw, pageIndex, pageSize);
            RenderOutputBaseModel(model);

            // Apps are listed by Status, and the same default-app and redirect rules apply as on
            // the update log page.
            model.AppList = Kernel.ServiceFinder.GetService<AppService>().GetAllApps().OrderBy(o => o.Status).ToList();
            if (string.IsNullOrEmpty(appid))
            {
                var firstApp = model.AppList.FirstOrDefault();
                if (firstApp == null) return Redirect("/Infrastructure/AppIndex");
                appid = firstApp.AppID;
            }

            ViewBag.appid = appid;
            ViewBag.kw = kw;

            // The app's roles are loaded for the role column of the page.
            model.Roles = Kernel.ServiceFinder.GetService<AppRoleService>().GetAppRoleListByAppId(appid);

            // Each role member is wrapped with its user account in the ViewBag. An unknown user
            // gives an empty Sys_User, and a blank UserID leaves the ViewBag user unset.
            foreach (var roleUser in Kernel.ServiceFinder.GetService<AppUserService>().GetAppRoleUserList(appid, string.Empty))
            {
                var curResult = new Models.VM<DrabeNex.DccService.Framework.Core.DBAccess.Entities.App_Role_User>(roleUser);
                if (!string.IsNullOrEmpty(roleUser.UserID))
                {
                    curResult.ViewBag.User = Kernel.ServiceFinder.GetService<UserService>().GetUserById(roleUser.UserID) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_User();
                }
                model.RoleUserResults.Add(curResult);
            }

            // Direct app users are wrapped the same way as role members.
            foreach (var appUser in Kernel.ServiceFinder.GetService<AppUserService>().GetAppUserListByAppId(appid))
            {
                var curResult = new Models.VM<DrabeNex.DccService.Framework.Core.DBAccess.Entities.App_User>(appUser);
                if (!string.IsNullOrEmpty(appUser.UserID))
                {
                    curResult.ViewBag.User = Kernel.ServiceFinder.GetService<UserService>().GetUserById(appUser.UserID) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_User();
                }
                model.UserResults.Add(curResult);
            }
            return View(model);
        }

        /// <summary>
        /// 给应用添加用户
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="userids"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppUserInfo(string appId, string userids)
        {
            // Both the public appId and at least one user ID are required, and the app must exist.
            if (string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(userids)) return Json(AjaxResult.Error("缺少参数", 500));
            if (Kernel.ServiceFinder.GetService<AppService>().SingleAppByAppId(appId) == null) return Json(AjaxResult.Error("应用不存在或者已被删除", 500));

            // Users are comma-separated. Unknown user IDs and users already in the app are
            // skipped, so re-posting the same list adds nothing new.
            foreach (var userId in userids.Split(","))
            {
                if (Kernel.ServiceFinder.GetService<UserService>().GetUserById(userId) == null) continue;

                var appUser = Kernel.ServiceFinder.GetService<AppUserService>().SingleUserOfApp(userId, appId);
                if (appUser == null)
                {
                    appUser = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.App_User() { AppID = appId, UserID = userId };
                    // Each new membership is stamped with the current operator before it is added.
                    RenderInputBaseModel(appUser, true);
                    Kernel.ServiceFinder.GetService<AppUserService>().AddAppUser(appUser);
                }
            }
            // Success is reported even when every ID was skipped.
            return Json(AjaxResult.Success("添加成功！"));
        }

        /// <summary>
        /// 移除应用用户
        /// </summary>
        /// <param name="id"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _AppUserDel(string id, string appId)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少标识", 500));
            // The membership is removed by ID together with the appId.
            var result = Kernel.ServiceFinder.GetService<AppUserService>().Delete(id, appId);
            return DTOResult(result);
        }

        /// <summary>
        /// 应用分组列表页
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="status"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppGroupIndex(string kw, short? status, Int32? pageIndex, Int32? pageSize)
        {
            var model = new Models.Infrastructure.AppGroupIndexModel(kw, status, pageIndex, pageSize);
            // The service fills the pager while returning the filtered page of groups.
            model.Results = Kernel.ServiceFinder.GetService<AppGroupService>().PageAppGroups(model.Pager, kw, status);
            RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 应用分组信息页
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppGroupInfo(string id)
        {
            var model = new Models.Infrastructure.AppGroupInfoModel();
            RenderOutputBaseModel(model);

            if (!string.IsNullOrEmpty(id))
            {
                // A missing ID or unknown group leaves Result null, and the next line replaces it
                // with an empty AppGroup.
                model.Result = Kernel.ServiceFinder.GetService<AppGroupService>().Single(id);
            }
            if (model.Result == null) model.Result = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.AppGroup();
            return View(model);
        }

        /// <summary>
        /// 应用分组查看页
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult AppGroupView(string id)
        {
            var model = new Models.Infrastructure.AppGroupInfoModel();
            RenderOutputBaseModel(model);

            if (!string.IsNullOrEmpty(id))
            {
                model.Result = Kernel.ServiceFinder.GetService<AppGroupService>().Single(id);
            }
            if (model.Result == null) model.Result = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.AppGroup();
            return View(model);
        }

        /// <summary>
        /// 删除应用分组
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult DelAppGroup(string id)
        {
            if (string.IsNullOrWhiteSpace(id)) return Json(AjaxResult.Error("参数错误", 500));

            // Accepts one ID or a comma-separated list, all deleted in one call.
            string[] ids = id.Split(',').ToArray();
            var result = Kernel.ServiceFinder.GetService<AppGroupService>().Delete(ids);
            return DTOResult(result);
        }

        /// <summary>
        /// 保存应用分组
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult SaveAppGroup(DrabeNex.DccService.Framework.Core.DBAccess.Entities.AppGroup model)
        {
            if (model == null) return Json(AjaxResult.Error("参数错误", 500));

            // An empty or whitespace ID creates a group; otherwise the existing group is modified.
            if (string.IsNullOrWhiteSpace(model.ID))
            {
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<AppGroupService>().Add(model);
                return DTOResult(result);
            }
            else
            {
                // The edit path passes false to RenderInputBaseModel, unlike most save actions in
                // this controller, which pass true on both paths.
                RenderInputBaseModel(model, false);
                var result = Kernel.ServiceFinder.GetService<AppGroupService>().Mod(model);
                return DTOResult(result);
            }
        }

        #endregion


        #region 字典管理
        /// <summary>
        /// 字典管理
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult DictIndex(string kw, Int32? pageIndex, Int32? pageSize)
        {
            Models.Infrastructure.DictIndexModel model = new Models.Infrastructure.DictIndexModel(kw, pageIndex, pageSize);

            // The dictionary entries come from FrameService's parameter records and are paged by
            // keyword.
            model.Results = Kernel.ServiceFinder.GetService<FrameService>().PageParameters(model.Pager, kw);

            RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 数据字典信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="copyfromid"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult DictInfo(string id, string copyfromid)
        {
            Models.Infrastructure.DictInfoModel model = new Models.Infrastructure.DictInfoModel();
            RenderOutputBaseModel(model);

            if (!string.IsNullOrEmpty(id))
            {
                model.Result = Kernel.ServiceFinder.GetService<FrameService>().SingleParameters(id) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Parameters();
            }
            else if (!string.IsNullOrEmpty(copyfromid))
            {
                // A copy keeps the source's values, prefixes its text and clears the ID, so saving
                // it through _DictInfo creates a new entry.
                model.Result = Kernel.ServiceFinder.GetService<FrameService>().SingleParameters(copyfromid) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Parameters();
                model.Result.Text = "[复制]" + model.Result.Text;
                model.Result.ID = string.Empty;
            }
            return View(model);
        }

        /// <summary>
        /// 提交保存字典信息
        /// </summary>
        /// <param name="model"></param>
        /// <param name="Parameters"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _DictInfo(DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Parameters model, string Parameters)
        {
            #region 变更键值类型
            // The posted Parameters text replaces the model's dictionary only when present;
            // otherwise the bound value is kept. Keys are compared ignoring case.
            if (!string.IsNullOrEmpty(Parameters))
            {
                model.Parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                Regex regx = new Regex("\\=");
                StringReader aReader = new StringReader(Parameters);

                // Reads one "key=value" line at a time.
                while (aReader.Peek() > 0)
                {
                    string lineStr = aReader.ReadLine();
                    string[] aSplit = regx.Split(lineStr);
                    if (aSplit.Length > 0)
                    {
                        //键值
                        string key = aSplit[0].Trim();
                        // The value is everything after the first "=", so later "=" signs stay in
                        // it. Example: "host = a=b" gives key "host" and value "a=b"; a line
                        // "flag" with no "=" gives key "flag" with an empty value.
                        string value = lineStr.Remove(0, aSplit[0].Length);
                        if (!string.IsNullOrEmpty(value))
                        {
                            value = value.Substring(1).Trim();
                        }

                        // On duplicate keys the first occurrence wins, including keys that differ
                        // only in case.
                        if (!model.Parameters.ContainsKey(key))
                        {
                            model.Parameters.Add(key, value);
                        }
                    }
                }
            }
            #endregion

            // Updates need only the ID; Tag and Text are required only when creating.
            if (!string.IsNullOrEmpty(model.ID))
            {
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<FrameService>().UpdateParameters(model, true);
                return DTOResult(result);
            }
            else
            {
                if (string.IsNullOrEmpty(model.Tag) || string.IsNullOrEmpty(model.Text)) return Json(AjaxResult.Error("缺少参数", 500));
                RenderInputBaseModel(model, true);
                var result = Kernel.ServiceFinder.GetService<FrameService>().AddParameters(model);
                return DTOResult(result);
            }

        }


        /// <summary>
        /// 删除字典信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _DictDel(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少角色标识", 500));
            // Deletes a single entry; the ID is not split.
            var result = Kernel.ServiceFinder.GetService<FrameService>().DeleteParameters(id);
            return DTOResult(result);
        }

        /// <summary>
        /// 更改字典状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _DictStatus(string id, int status)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少字典标识", 500));
            EntityBase curId = RenderInputBaseModel();
            // The status value passes through unchecked with the operator entity.
            var result = Kernel.ServiceFinder.GetService<FrameService>().ChangeDictStatus(id, status, curId);
            return DTOResult(result);
        }

        /// <summary>
        /// 数据备份
        /// </summary>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult DictBackUp()
        {
            // The backup is every parameter record serialized to JSON and returned as UTF-8 bytes.
            // _DictRestore reads this same format back.
            var ToList = Kernel.ServiceFinder.GetService<FrameService>().ListParameters();
            string json = JsonHelper.ToJson(ToList);
            return new FileStreamResult(new MemoryStream(Encoding.UTF8.GetBytes(json)), "application/octet-stream");
        }

        /// <summary>
        /// 数据还原
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _DictRestore(IFormFile file)
        {
            if (file == null) return Json(AjaxResult.Error("缺少文件", 500));

            string json = string.Empty;
            using (StreamReader reader = new StreamReader(file.OpenReadStream()))
            {
                json = reader.ReadToEnd();
                reader.Close();
            }
            // A file that does not parse into a parameter list gives null and is reported as a bad
            // format.
            var ToList = JsonHelper.ToObject<List<DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_Parameters>>(json);
            if (ToList != null)
            {
                foreach (var item in ToList)
                {
                    // Entries whose ID still exists are updated in place.
                    var find = Kernel.ServiceFinder.GetService<FrameService>().SingleParameters(item.ID);
                    if (find != null)
                    {
                        Kernel.ServiceFinder.GetService<FrameService>().UpdateParameters(item, true);
                    }
                    else
                    {
                        // Entries whose ID no longer exists get an empty ID before AddParameters,
                        // matching _DictInfo's rule that an empty ID means a new record.
                        item.ID = "";
                        Kernel.ServiceFinder.GetService<FrameService>().AddParameters(item);
                    }
                }
                return Json(AjaxResult.Success());
            }
            else
            {
                return Json(AjaxResult.Error("文件格式不正确", 500));
            }
        }

        #endregion

        #region 系统缓存管理

        /// <summary>
        /// 缓存管理
        /// </summary>
        /// <param name="kw"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public async Task<ActionResult> CacheIndex(string kw, Int32? pageIndex = 1, Int32? pageSize = 12)
        {
            ViewBag.Keyword = kw;
            // The page is built only from the keyword and paging values, with no cache data loaded
            // here.
            Models.Infrastructure.CacheIndexModel model = new Models.Infrastructure.CacheIndexModel(pageIndex, pageSize);
            return View(model);
        }

        /// <summary>
        /// 重置缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _CacheReset(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                // Keys are comma-separated and deleted in one call. An empty key deletes nothing
                // but still reports success.
                List<string> keys = key.Split(',').ToList();
                Kernel.Cached.KeyDelete(keys);
            }
            return Json(AjaxResult.Success("重置成功"));
        }

        #endregion
        #region 任务管理


        /// <summary>
        /// 任务管理
        /// </summary>
        /// <param name="kw"></param>
        /// <param name="status"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult TaskIndex(string kw, Int32? status = null, Int32? pageIndex = 1, Int32? pageSize = 12)
        {
            Models.Infrastructure.TaskIndexModel model = new Models.Infrastructure.TaskIndexModel(pageIndex, pageSize);
            ViewBag.Keyword = kw;

            // A null status means no status filter (an empty array); otherwise exactly that one
            // status is sent to the service.
            int[] status_arr = new int[] { };
            if (status != null)
            {
                status_arr = new[] { status.Value };
            }

            foreach (var item in Kernel.ServiceFinder.GetService<WorkAgentJobService>().PageWorkAgentJobInfos(model.Pager, kw, status_arr))
            {
                var curResult = new Models.VM<DrabeNex.DccService.Framework.Core.DBAccess.Entities.WorkAgentJobInfo>(item);
                // Each job is wrapped with a Total of 0 in its ViewBag for the view.
                curResult.ViewBag.Total = 0;
                model.Jobs.Add(curResult);
            }
            RenderOutputBaseModel(model);
            return View(model);
        }

        /// <summary>
        /// 管理任务信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        public ActionResult TaskInfo(string id)
        {
            Models.Infrastructure.TaskInfoModel model = new Models.Infrastructure.TaskInfoModel();
            RenderOutputBaseModel(model);

            if (!string.IsNullOrEmpty(id))
            {
                // An unknown ID falls back to an empty job, so the form opens blank.
                model.Result = Kernel.ServiceFinder.GetService<WorkAgentJobService>().SingleWorkAgentJobInfo(id) ?? new DrabeNex.DccService.Framework.Core.DBAccess.Entities.WorkAgentJobInfo();
            }
            return View(model);
        }

        /// <summary>
        /// 提交保存任务信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _TaskInfo(WorkAgentJobInfoDto model)
        {
            // Name, URL, cron expression and group are all required for both create and update.
            if (string.IsNullOrEmpty(model.Name)) return Json(AjaxResult.Error("缺少名称", 500));
            if (string.IsNullOrEmpty(model.Url)) return Json(AjaxResult.Error("缺少请求地址", 500));
            if (string.IsNullOrEmpty(model.Cron)) return Json(AjaxResult.Error("缺少周期计划表达式", 500));
            if (string.IsNullOrEmpty(model.Group)) return Json(AjaxResult.Error("缺少分组信息", 500));
            if (!string.IsNullOrEmpty(model.ID))
            {
                var find = Kernel.ServiceFinder.GetService<WorkAgentJobService>().SingleWorkAgentJobInfo(model.ID);
                // On update the stored job is loaded and only the listed fields are copied from
                // the DTO, so the record's other fields keep their stored values.
                if (find == null) return Json(AjaxResult.Error("作业信息不存在", 500));

                find.Name = model.Name;
                find.Url = model.Url;
                find.Cron = model.Cron;
                find.Group = model.Group;
                find.ID = model.ID;
                find.JobActionType = model.JobActionType;
                // Parameters arrive as a JSON string and are deserialized into a string
                // dictionary.
                find.Parameters = JsonHelper.ToObject<Dictionary<string, string>>(model.Parameters);
                find.Status = model.Status;
                find.Token = model.Token;

                RenderInputBaseModel(find, true);
                Kernel.ServiceFinder.GetService<WorkAgentJobService>().UpdateWorkAgentJobInfo(find);
                return Json(AjaxResult.Success("修改成功"));
            }
            else
            {
                var info = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.WorkAgentJobInfo();

                info.Name = model.Name;
                info.Url = model.Url;
                info.Cron = model.Cron;
                info.Group = model.Group;
                // The DTO's ID, which is empty on this path, is copied onto the new job as well.
                info.ID = model.ID;
                info.JobActionType = model.JobActionType;
                info.Parameters = JsonHelper.ToObject<Dictionary<string, string>>(model.Parameters);
                info.Status = model.Status;
                info.Token = model.Token;

                RenderInputBaseModel(info, true);
                Kernel.ServiceFinder.GetService<WorkAgentJobService>().AddWorkAgentJobInfo(info);
                return Json(AjaxResult.Success("新增成功!"));
            }
        }

        /// <summary>
        /// 删除任务信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpPost]
        [Authorize(Policy = "RequireAdminRole")]
        public JsonResult _TaskDel(string id)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少ID", 500));
            // Deletes a single job; the ID is not split.
            var result = Kernel.ServiceFinder.GetService<WorkAgentJobService>().DeleteWorkAgentJob(id);
            return DTOResult(result);
        }

        /// <summary>
        /// 更改指定任务的状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [Authorize(Policy = "RequireAdminRole")]
        [HttpPost]
        public JsonResult _TaskStatus(string id, int status)
        {
            if (string.IsNullOrEmpty(id)) return Json(AjaxResult.Error("缺少ID", 500));
            // The operator entity is built inline and passed with the new status.
            var result = Kernel.ServiceFinder.GetService<WorkAgentJobService>().ChangeStatus(id, status, RenderInputBaseModel());
            return DTOResult(result);
        }

        #endregion

        #region 操作日志

        /// <summary>
        /// 获取指定模块的用户操作日志
        /// </summary>
        /// <param name="module"></param>
        /// <param name="table"></param>
        /// <param name="self"></param>
        /// <returns></returns>
        public JsonResult _GetUserActLogs(string module, string table, int self = 0)
        {
            // A module code is required; the table filter passes through as given.
            if (string.IsNullOrEmpty(module)) return Json(AjaxResult.Error("缺少模块代码", 500));

            string userId = string.Empty;
            // With self greater than 0 only the current user's logs are returned; otherwise the
            // empty user ID is passed and the user filter is left to the service.
            if (self > 0)
            {
                userId = CurOnline?.UserId;
            }

            var userService = Kernel.ServiceFinder.GetService<UserService>();
            var logs = userService.GetSysUserActLogList(module, table, userId);

            List<object> result = new List<object>();
            foreach (var log in logs)
            {
                string actType = "其他";
                // Known action codes "add", "edit", "status" and "del" map to display labels; any
                // other code gets the generic fallback label.
                switch (log.ActType)
                {
                    case "add":
                        actType = "新增";
                        break;
                    case "edit":
                        actType = "编辑";
                        break;
                    case "status":
                        actType = "调整状态";
                        break;
                    case "del":
                        actType = "删除";
                        break;
                }

                // Each entry looks up the acting user's display name, which becomes null for a
                // user that no longer exists. The time is formatted as yyyy-MM-dd HH:mm:ss.
                result.Add(new
                {
                    DisplayName = userService.GetUserById(log.UserId)?.DisplayName,
                    ActTime = log.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    ActType = actType,
                    Remark = log.Message
                });
            }
            return Json(AjaxResult.Success(result));
        }

        #endregion
    }
}

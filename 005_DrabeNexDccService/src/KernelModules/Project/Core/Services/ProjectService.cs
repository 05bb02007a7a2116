/*
 * Manages work projects, their types, groups and team members, and imports an existing directory
 * tree of files into a project. Every method builds a fresh data-access object over the kernel
 * database context and delegates to it, so this class keeps no state between calls. Saving a
 * project checks the input, writes the project row and replaces its team rows, then rebuilds
 * access control through BuildUAC. A new project also gets a root catalog and, if a template is
 * set, a catalog tree built from it. Import logs the run, walks the source directory through
 * InitProject, copies each new file into storage with its log rows, then notifies members and
 * rebuilds access control.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using DrabeNex.DccCore.Enums;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.KernelModules.Project.Core.Service;
using DrabeNex.DccService.KernelModules.Project.Core.Service.UACLite;
using ZalvaRia.OV.Framework.Generatoers;

namespace DrabeNex.DccService.KernelModules.Project.Core.Services;

public class ProjectService : BaseProjectSerivce
{
    /// <summary>
    /// Hands both factories to the base class. The DBFactory member that every method reads is not
    /// declared in this class.
    /// </summary>
    public ProjectService(RedisProviderFactory cached, 
        UnionDBFactory dbFactory) : base(cached, dbFactory)
    {
    }

    #region WorkProject

    public List<WorkProject> GetAllWorkProject(int? status = null)
    {
        // Uses the same lookup as the id-based overload, but passes a null id list with the
        // optional status.
        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        return access.GetAllEntities(null, status);
    }
    
    /// <summary>
    /// 获取所有项目
    /// </summary>
    /// <returns></returns>
    public List<WorkProject> GetAllWorkProject(string[] ids)
    {
        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        return access.GetAllEntities(ids);
    }
    /// <summary>
    /// 获取用户参与的项目
    /// </summary>
    /// <returns></returns>
    public List<WorkProject> GetUserWorkProject(string userID, int? status = null)
    {
        // Returns an empty list, never null, when the user id is blank or the user is in no
        // project. The project query therefore only runs with at least one id.
        var list = new List<WorkProject>();
        if (string.IsNullOrWhiteSpace(userID))
        {
            return list;
        }

        var teamUsers_access = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
        // Distinct collapses repeated project ids, so each project is asked for only once even if
        // the user has several team rows in it.
        var projectIds = teamUsers_access.GetAllByUserID(userID).Select(t => t.ProjectID).Distinct().ToArray();
        if (projectIds.Length == 0)
        {
            return list;
        }

        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        return access.GetAllEntities(projectIds, status);
    }
    /// <summary>
    /// 通过项目编码获取项目
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public WorkProject GetSingleByCode(string code)
    {
        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        return access.SingleByCode(code);
    }
    /// <summary>
    /// 项目信息
    /// </summary>
    /// <param name="id"></param>
    public WorkProject SingleWorkProject(string id)
    {
        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        return access.SingleByID(id);
    }
    
    /// <summary>
    /// 检查项目名称是否重复
    /// </summary>
    /// <param name="name"></param>
    public WorkProject SingleWorkProjectByName(string name)
    {
        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        return access.SingleByName(name);
    }
    /// <summary>
    /// 获取项目总负责人员
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string SingleWorkProjectManager(string id)
    {
        // A blank id gives null at once, with no query.
        if (string.IsNullOrWhiteSpace(id))
        {
            return null;
        }
        var access = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
        var list = access.ListWorkProjectTeamUsers(id);
        // The first team row flagged IsManager wins, and null is returned when none is flagged.
        // SaveWorkProject sets the flag only for the user whose id equals Manager.
        return list.FirstOrDefault(t => t.IsManager)?.UserId;
    }
    
    /// <summary>
    /// 项目信息
    /// </summary>
    /// <param name="id"></param>
    public WorkProject Single(string id)
    {
        // Unlike SingleWorkProject, a blank id gives null here without reaching the data-access
        // layer.
        if (string.IsNullOrWhiteSpace(id))
        {
            return null;
        }
        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        return access.Single(id);
    }
    /// <summary>
    /// 添加项目
    /// </summary>
    public void AddProject(WorkProject model)
    {
        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        access.Insert(model);
    }
    /// <summary>
    /// 保存工作项目
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public AnyDTO SaveWorkProject(WorkProject model, string Members, string Manager, string Checkers, string Auditors)
    {
        // Checks run in order: name, members, manager, then checkers and auditors only when
        // IsCheck or IsAudit is on. The first failure is returned and nothing is written.
        if (string.IsNullOrEmpty(model.Name))
        {
            return AnyDTO.Error("缺少项目名称");
        }
        if (string.IsNullOrWhiteSpace(Members))
        {
            return AnyDTO.Error("缺少项目成员");
        }
        if (string.IsNullOrWhiteSpace(Manager))
        {
            return AnyDTO.Error("缺少总负责人");
        }

        // 项目的审核标识开启时，必须设置有审核人员
        if (model.IsCheck && string.IsNullOrWhiteSpace(Checkers))
        {
            return AnyDTO.Error("缺少审核人员");
        }

        // 项目的批准标识开启时，必须设置有批准人员
        if (model.IsAudit && string.IsNullOrWhiteSpace(Auditors))
        {
            return AnyDTO.Error("缺少批准人员");
        }

        // 项目名称去除前后空字符串
        model.Name = model.Name.Trim();

        // A non-blank ID means update. A blank ID means create, and a new ID is assigned further
        // down.
        var isUpdate = !string.IsNullOrWhiteSpace(model.ID);

        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        // 项目名称不允许重复（同一库内）
        var transit_project = access.SingleByName(model.Name);
        // Uniqueness is checked on the trimmed name, and a record may keep its own name. Example:
        // saving project A as "Bridge" while project B is already "Bridge" fails, but re-saving B
        // as "Bridge" passes because the IDs match. On create the ID is blank, so any match fails.
        if (transit_project != null && transit_project.ID != model.ID)
        {
            return AnyDTO.Error("项目名称不允许重复");
        }

        // On update, entity is the stored record and fields are copied onto it. On create, entity
        // is the incoming model itself, so later uses of entity.ID see the newly assigned ID.
        var entity = isUpdate
            ? access.Single(model.ID)
            : model;
        if (isUpdate && entity == null)
        {
            return AnyDTO.Error("项目记录不存在");
        }

        // 当项目状态更改为决算时，需要检查项目中是否有待检查和待审核的文件
        if (model.Status == 3)
        {
            // Blocks the save when the file access reports any file still pending check or
            // approval for the project whose ID entity currently holds.
            var fileAccess = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
            var transitFile = fileAccess.SingleTransitByProject(entity.ID);

            if (transitFile != null)
            {
                return AnyDTO.Error("项目有待检查和待审核的文件，无法改为决算");
            }
        }
        
        #region Project

        if (isUpdate)
        {
            // Only these fields are copied. Code, FileCategoryId, TemplateId and IsDeleted keep
            // their stored values on update.
            entity.WorkProjectType = model.WorkProjectType;
            entity.WorkProjectGroup = model.WorkProjectGroup;
            entity.Year = model.Year;
            entity.Name = model.Name;
            entity.Sort = model.Sort;
            entity.Remark = model.Remark;
            entity.Status = model.Status;
            entity.IsAudit = model.IsAudit;
            entity.IsCheck = model.IsCheck;
            // The incoming model is passed as the second argument, the same pattern used before
            // every Update and Insert in this class.
            this.RenderEBUI(entity, model);
            access.Update(entity);
        }
        else
        {
            // FileCategoryId is generated here and reused as the ID of the root catalog inserted
            // below, which ties the project to its catalog tree.
            model.ID = Guid.NewGuid().ToString();
            model.Code = access.GenerateCode();
            model.FileCategoryId = Guid.NewGuid().ToString();
            model.IsDeleted = false;
            access.Insert(model);
        }

        #endregion

        #region TeamUser

        var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
        
        var teamUser_access = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
        // 删除项目成员
        if (isUpdate)
        {
            // On update, all team rows are deleted and rebuilt from Members, so the member string
            // fully replaces the old team rather than merging with it.
            teamUser_access.DeleteByProjectID(model.ID);
        }

        // 添加项目成员
        var userIDs = Members.Split(",").ToArray();
        // All users are fetched in one call. Ids with no matching user are skipped in the loop,
        // get no team row, and are not passed to BuildUAC.
        var users = userAccess.ListByIds(userIDs);
        var msg_users = new List<string>();
        foreach (var item in userIDs)
        {
            var user = users.FirstOrDefault(t => t.ID == item);
            if (user != null)
            {
                // IsManager needs an exact match with Manager. The checker and auditor flags are
                // computed from the Checkers and Auditors strings.
                var teamUser = new WorkProject_TeamUser()
                {
                    ProjectID = model.ID,
                    UserId = item,
                    Name = user.DisplayName,
                    IsManager = Manager == item,
                    IsChecker = Checkers?.Contains(item) ?? false,
                    IsAuditor = Auditors?.Contains(item) ?? false,
                };
                this.RenderEBII(teamUser, model);
                this.RenderEBUI(teamUser, model);
                teamUser_access.Insert(teamUser);
                
                // msg_users collects only the ids that actually produced a team row. Those ids
                // feed the access-control rebuild.
                msg_users.Add(item);
            }
        }

        // Runs on both create and update, after the team rows are rewritten.
        BuildUAC(entity.ID, msg_users.ToArray());

        #endregion

        // 初始化新建项目的目录
        var cat_access = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
        WorkProject_FileCatalog dir_entity = null;
        // Root catalog, created only for a new project. Its name is the project code and its
        // Template_File is the year joined with the code. Example: Year 2024 and Code P001 give
        // "2024/P001" with the platform separator. With no year, Path.Combine("", "P001") gives
        // "P001".
        if (isUpdate == false)
        {
            dir_entity = new WorkProject_FileCatalog
            {
                ID = model.FileCategoryId,
                ProjectID = model.ID,
                ParentID = "",
                Name = model.Code,
                Template_File = Path.Combine(model.Year?.ToString() ?? "", model.Code),
                TemplateId = model.TemplateId,
                Sort_Order = model.Sort,
                IsVersion = 0,
                IsEncryption = 0,
                IsCostingMonitor = 0,
                ViewType = 0,
                ViewPermissions = "",
                EditType = 0,
                EditPermissions = "",
                CatalogManagersType = 0,
                CatalogManagers = ""
            };
            // The project model is the second argument here, while the template subcatalogs below
            // use the root catalog instead.
            this.RenderEBII(dir_entity, model);
            this.RenderEBUI(dir_entity, model);
            cat_access.Insert(dir_entity);
        }

        // 使用目录模板初始化目录结构
        if (!isUpdate)
        {
            // Template expansion runs only on create and only when the root catalog has a
            // TemplateId. A TemplateId with no matching template inserts nothing.
            if (!string.IsNullOrWhiteSpace(dir_entity?.TemplateId))
            {
                var templateAccess = new WorkProjectFileCatalogTemplateAccess(DBFactory.KernelFactory.Value.Context);
                var lst_c = new List<WorkProject_FileCatalog>();
                var template = templateAccess.Single(dir_entity.TemplateId);
                if (template != null)
                {
                    var lst_i = template.Items;
                    // Top-level template items are those with a blank ParentID, ordered by Sort
                    // and then Name. Deeper levels are found by AddTemplateCatalog.
                    var children = lst_i.Where(t => string.IsNullOrWhiteSpace(t.ParentID)).OrderBy(t => t.Sort).ThenBy(t => t.Name)
                        .ToList();
                    if (children != null && children.Count > 0)
                    {
                        AddTemplateCatalog(lst_c, lst_i, dir_entity, children);
                    }
                }

                // Rows are inserted after the whole tree is built, in the pre-order that
                // AddTemplateCatalog produced, so each parent is inserted before its children.
                foreach (WorkProject_FileCatalog __item in lst_c)
                {
                    this.RenderEBII(__item, dir_entity);
                    this.RenderEBUI(__item, dir_entity);
                    cat_access.Insert(__item);
                }
            }
        }

        return AnyDTO.Success("操作成功", null);
    }

    /// <summary>
    /// 删除项目
    /// </summary>
    public AnyDTO DelWorkProject(EntityBase model, string ids)
    {
        // Ids are split on commas without trimming, so "a, b" yields " b" with a leading space.
        if (string.IsNullOrWhiteSpace(ids))
        {
            return AnyDTO.Error("项目标识缺失");
        }

        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        // Every check runs before any update, so a refused request changes no project. Status 2
        // marks an in-progress project, as the message says.
        var arr_ids = ids.Split(',').ToArray();
        // 查询要删除的项目
        var lst = access.GetAllEntities(arr_ids);
        // 进行中的项目不允许删除
        if (lst.Any(t => t.Status == 2))
        {
            return AnyDTO.Error("进行中的项目不允许删除");
        }
        
        // 删除项目前，要先保证项目目录已清理
        var catAccess= new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
        // Counts cover all requested projects together. Any remaining catalog blocks deletion,
        // including the root catalog that SaveWorkProject creates for every new project.
        var cat_count = catAccess.CountAllByProject(arr_ids);
        if (cat_count > 0)
        {
            return AnyDTO.Error("请先清理项目目录再进行删除操作");
        }
        // 删除项目前，要先保证项目目下的文件已清理
        var fileAccess= new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
        var fl_count = fileAccess.CountAllByProject(arr_ids);
        if (fl_count > 0)
        {
            return AnyDTO.Error("请先清理项目文件再进行删除操作");
        }
        
        // 进行逻辑删除
        foreach (var item in lst)
        {
            // Deletion is logical: the row stays with IsDeleted set to true.
            item.IsDeleted = true;
            this.RenderEBUI(item, model);
            // After each update, cached access entries for that project are dropped, so removed
            // projects stop granting permissions.
            access.Update(item);
            // 删除项目相关的权限
            UACCacher.Instance.RemoveUACByProjectID(item.ID);
        }

        return AnyDTO.Success("删除成功");
    }

    /// <summary>
    /// 项目分页列表
    /// </summary>
    /// <param name="pi"></param>
    /// <param name="kw"></param>
    /// <param name="status"></param>
    /// <returns></returns>
    public List<WorkProject> PageWorkProjectList(PageInfo pi, string kw = null,
        int? status = null)
    {
        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        return access.GetPage(pi, kw, status);
    }

    /// <summary>
    /// 列表
    /// </summary>
    public List<WorkProject> ListWorkProjects(string name = null, int[] status = null)
    {
        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        return access.ListWorkProjects(name, status);
    }

    /// <summary>
    /// 按年份查询项目列表
    /// </summary>
    public List<WorkProject> ListWorkProjectsByYear(int year, int[] status = null)
    {
        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        return access.ListWorkProjectsByYear(year, status);
    }

    /// <summary>
    /// 为创建的项目添加目录结构
    /// </summary>
    /// <param name="result">按顺序添加的目录结果集</param>
    /// <param name="items">目录Item的列表集合</param>
    /// <param name="entity">父级目录</param>
    /// <param name="children">子级目录的Item的列表集合</param>
    private static void AddTemplateCatalog(List<WorkProject_FileCatalog> result, List<WorkProject_FileCatalogTemplateItem> items, 
        WorkProject_FileCatalog entity, List<WorkProject_FileCatalogTemplateItem> children)
    {
        var parent_file = entity.Template_File ?? "";
        foreach (var child in children)
        {
            // Each template item becomes a catalog under entity, and its Template_File extends the
            // parent path with the item name. Example: root "2024/P001", child "Design" and
            // grandchild "Drawings" give "2024/P001/Design/Drawings". The version, encryption and
            // costing flags come from the template item, and every permission field is reset to
            // empty.
            var _cat = new WorkProject_FileCatalog
            {
                ID = Guid.NewGuid().ToString(),
                ProjectID = entity.ProjectID,
                ParentID = entity.ID,
                Name = child.Name,
                Template_File = Path.Combine(entity.Template_File, child.Name),
                Sort_Order = child.Sort,
                IsVersion = child.IsVersion,
                IsEncryption = child.IsEncryption,
                IsCostingMonitor = child.IsCostingMonitor,
                ViewType = 0,
                ViewPermissions = "",
                EditType = 0,
                EditPermissions = "",
                CatalogManagersType = 0,
                CatalogManagers = ""
            };
            // The parent is added before recursing, so result is in pre-order and a parent always
            // comes before its descendants.
            result.Add(_cat);
            // Children are matched by ParentID against the template item's ID. At this level they
            // keep the order of items and are not re-sorted by Sort the way the top level is.
            var _children = items.Where(t => t.ParentID == child.ID).ToList();
            if (_children is { Count: > 0 })
            {
                AddTemplateCatalog(result, items, _cat, _children);
            }
        }
    }

    /// <summary>
    /// 获取项目的编号、项目的文件目录，以分组标签分组项目
    /// </summary>
    /// <param name="projectId"></param>
    /// <returns></returns>
    public AnyDTO WorkProjectCatalogDetail(string projectId)
    {
        if (string.IsNullOrWhiteSpace(projectId))
        {
            return AnyDTO.Error("参数错误");
        }

        var access = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        var project = access.Single(projectId);
        if (project == null)
        {
            return AnyDTO.Error("未找到项目记录");
        }

        if (string.IsNullOrWhiteSpace(project.FileCategoryId))
        {
            return AnyDTO.Error("项目目录缺失");
        }

        // Year is combined with the group rather than returned alone. Example: group "G1" and Year
        // 2024 give "G1-2024", and a null Year gives "".
        var obj = new
        {
            GroupID = project.WorkProjectGroup,
            Year = project.Year == null ? "" : $"{project.WorkProjectGroup}-{project.Year}",
            CatalogID = project.FileCategoryId
        };
        return AnyDTO.Success("操作成功", obj);
    }

    #endregion

    #region WorkProject_Type

    public List<WorkProject_Type> ListWorkProjectType(string kw = null, int? status = null)
    {
        var access =new WorkProjectTypeAccess(DBFactory.KernelFactory.Value.Context);
        return access.GetList(kw, status);
    }
    
    public List<WorkProject_Type> PageWorkProjectType(PageInfo pi, string kw = null, int? status = null)
    {
        var access = new WorkProjectTypeAccess(DBFactory.KernelFactory.Value.Context);
        return access.GetPage(pi, kw, status);
    }

    /// <summary>
    /// 项目类型信息
    /// </summary>
    /// <param name="id"></param>
    public WorkProject_Type SingleWorkProjectType(string id)
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            return null;
        }
        var access = new WorkProjectTypeAccess(DBFactory.KernelFactory.Value.Context);
        return access.Single(id);
    }
    
    /// <summary>
    /// 保存项目类型
    /// </summary>
    /// <param name="model"></param>
    public AnyDTO SaveWorkProjectType(WorkProject_Type model)
    {
        if (model == null)
        {
            return AnyDTO.Error("参数错误");
        }

        // Both Name and Tag are required. An empty value fails, while whitespace-only passes this
        // check and becomes empty after trimming.
        if (string.IsNullOrEmpty(model.Name))
        {
            return AnyDTO.Error("名称不能为空");
        }

        if (string.IsNullOrEmpty(model.Tag))
        {
            return AnyDTO.Error("标签不能为空");
        }

        model.Name = model.Name.Trim();
        model.Tag = model.Tag.Trim();

        var access = new WorkProjectTypeAccess(DBFactory.KernelFactory.Value.Context);

        var obj = access.SingleByName(model.Name);
        // Same uniqueness rule as projects: a record may keep its own name, but any other record
        // with the trimmed name blocks the save.
        if (obj != null && obj.ID != model.ID)
        {
            return AnyDTO.Error("名称不能重复");
        }

        if (!string.IsNullOrEmpty(model.ID))
        {
            var entity = access.Single(model.ID);
            if (entity == null)
            {
                return AnyDTO.Error("项目类型记录不存在");
            }

            // Update copies only Name, Tag, Sort and Status onto the stored record.
            entity.Name = model.Name;
            entity.Tag = model.Tag;
            entity.Sort = model.Sort;
            entity.Status = model.Status;
            this.RenderEBUI(entity, model);
            access.Update(entity);
            return AnyDTO.Success("更新成功");
        }
        else
        {
            // No ID is generated here, unlike SaveWorkProject. The model is inserted with whatever
            // ID it carries.
            access.Insert(model);
            return AnyDTO.Success("创建成功");
        }
    }
    
    /// <summary>
    /// 删除项目类型（按关联的项目进行判断）
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public AnyDTO DeleteWorkProjectType(string ids)
    {
        if (string.IsNullOrWhiteSpace(ids))
        {
            return AnyDTO.Error("标识缺失");
        }

        var projectAccess = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        var arr_ids = ids.Split(',').ToArray();
        // Each id is checked with a query capped at one project. The first id still referenced by
        // a project stops the request before anything is deleted.
        foreach (var id in arr_ids)
        {
            var list = projectAccess.GetTopByWorkProjectType(id, 1);
            if (list.Count > 0)
            {
                return AnyDTO.Error("不允许删除关联了项目的项目类型");
            }
        }

        var access = new WorkProjectTypeAccess(DBFactory.KernelFactory.Value.Context);
        // The original comma-separated string, not the split array, is passed to Delete.
        access.Delete(ids);

        return AnyDTO.Success("删除成功");
    }

    #endregion
    
    #region WorkProject_Group

    public List<WorkProject_Group> ListWorkProjectGroup(string kw = null, int? status = null)
    {
        var access = new WorkProjectGroupAccess(DBFactory.KernelFactory.Value.Context);
        return access.GetList(kw, status);
    }
    
    public List<WorkProject_Group> PageWorkProjectGroup(PageInfo pi, string kw = null, int? status = null)
    {
        var access = new WorkProjectGroupAccess(DBFactory.KernelFactory.Value.Context);
        return access.GetPage(pi, kw, status);
    }

    /// <summary>
    /// 项目分组信息
    /// </summary>
    /// <param name="id"></param>
    public WorkProject_Group SingleWorkProjectGroup(string id)
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            return null;
        }
        var access = new WorkProjectGroupAccess(DBFactory.KernelFactory.Value.Context);
        return access.Single(id);
    }
    
    /// <summary>
    /// 保存项目分组
    /// </summary>
    /// <param name="model"></param>
    public AnyDTO SaveWorkProjectGroup(WorkProject_Group model)
    {
        if (model == null)
        {
            return AnyDTO.Error("参数错误");
        }

        if (string.IsNullOrEmpty(model.Name))
        {
            return AnyDTO.Error("名称不能为空");
        }

        model.Name = model.Name.Trim();

        var access = new WorkProjectGroupAccess(DBFactory.KernelFactory.Value.Context);

        // Same rule as project types: the trimmed name must be unused by any other group.
        var obj = access.SingleByName(model.Name);
        if (obj != null && obj.ID != model.ID)
        {
            return AnyDTO.Error("名称不能重复");
        }

        if (!string.IsNullOrEmpty(model.ID))
        {
            var entity = access.Single(model.ID);
            if (entity == null)
            {
                return AnyDTO.Error("项目分组记录不存在");
            }

            // Update copies only Name, Sort and Status onto the stored group.
            entity.Name = model.Name;
            entity.Sort = model.Sort;
            entity.Status = model.Status;
            this.RenderEBUI(entity, model);
            access.Update(entity);
            return AnyDTO.Success("更新成功");
        }
        else
        {
            access.Insert(model);
            return AnyDTO.Success("创建成功");
        }
    }
    
    /// <summary>
    /// 删除项目分组（按关联的项目进行判断）
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public AnyDTO DeleteWorkProjectGroup(string ids)
    {
        if (string.IsNullOrWhiteSpace(ids))
        {
            return AnyDTO.Error("标识缺失");
        }

        var projectAccess = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        var arr_ids = ids.Split(',').ToArray();
        // Stops at the first group id that still has a project, before anything is deleted.
        foreach (var id in arr_ids)
        {
            var list = projectAccess.GetTopByWorkProjectGroup(id, 1);
            if (list.Count > 0)
            {
                return AnyDTO.Error("不允许删除关联了项目的项目分组");
            }
        }

        var access = new WorkProjectGroupAccess(DBFactory.KernelFactory.Value.Context);
        access.Delete(ids);

        return AnyDTO.Success("删除成功");
    }

    #endregion
    
    #region WorkProjectTeamUser

    /// <summary>
    /// 列表
    /// </summary>
    /// <param name="projectId"></param>
    /// <returns></returns>
    public List<WorkProject_TeamUser> ListWorkProjectTeamUsers(string projectId, string kw)
    {
        var access = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
        // The keyword is trimmed when present, and null stays null.
        return access.ListWorkProjectTeamUsers(projectId, kw?.Trim());
    }

    /// <summary>
    /// 查询多个项目中的项目成员信息
    /// </summary>
    public List<WorkProject_TeamUser> ListWorkProjectTeamUsers(string[] projectIds)
    {
        var list = new List<WorkProject_TeamUser>();
        // A null or empty id array gives an empty list without a query.
        if (projectIds == null || projectIds.Length == 0)
        {
            return list;
        }

        var access = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
        list = access.GetAllByProjectID(projectIds);
        return list;
    }

    /// <summary>
    /// 获取项目当前仍处于启用状态的成员
    /// </summary>
    /// <param name="projectId"></param>
    public List<WorkProject_TeamUser> GetWorkProjectActiveTeamUsers(string projectId)
    {
        if (string.IsNullOrWhiteSpace(projectId))
        {
            return new List<WorkProject_TeamUser>();
        }

        var teamUserAccess = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
        var userAccess = new SysUserAccess(DBFactory.KernelFactory.Value.Context);
        var appAccess = new AppAccess(DBFactory.KernelFactory.Value.Context);

        // Filters in stages: team rows, then users passing the List call with argument 1, then
        // users with an app-user row in the core app. Example: team A, B, C where B fails the user
        // filter and C has no core-app row returns only A's team row.
        var teamUsers = teamUserAccess.ListWorkProjectTeamUsers(projectId);

        var userIds = teamUsers.Select(t => t.UserId).ToArray();
        var orgUsers = userAccess.List(userIds, 1);
        var orgUserIds = orgUsers.Select(t => t.ID).ToList();
        var appUserAccess = new AppUserAccess(DBFactory.KernelFactory.Value.Context);
        var app = appAccess.SingleCore();
        // Without a core app, the error is logged and an empty list is returned rather than the
        // unfiltered team.
        if (app == null)
        {
            LogHelper.Error("核心应用不存在，请检查App中是否存在IsCore=1的核心应用");
            return new List<WorkProject_TeamUser>();
        }
        var appUsers = appUserAccess.GetListByUserId(orgUserIds.ToArray(),app.AppID);

        var uids = appUsers.Select(t => t.UserID).ToList();
        return teamUsers.Where(t => uids.Contains(t.UserId)).ToList();
    }
    
    /// <summary>
    /// 查询项目中的项目成员信息
    /// </summary>
    public List<WorkProject_TeamUser> GetWorkProjectTeamUsers(string projectId)
    {
        if (string.IsNullOrWhiteSpace(projectId))
        {
            return new List<WorkProject_TeamUser>();
        }

        var access = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
        var list = access.ListWorkProjectTeamUsers(projectId);
        return list;
    }

    #endregion
    
    #region WorkProjectInitLog

    /// <summary>
    /// 获取最后一次的同步日志
    /// </summary>
    /// <param name="projectIds"></param>
    /// <returns></returns>
    public List<WorkProjectInitLog> GetLastWorkProjectInitLogs(string[] projectIds)
    {
        var access = new WorkProjectInitLogAccess(DBFactory.KernelFactory.Value.Context);
        return access.GetLastInitLogs(projectIds);
    }
    /// <summary>
    /// 同步项目
    /// </summary>
    /// <returns></returns>
    public AnyDTO<Message> WorkProjectInit(WorkProjectInitLog model)
    {
        var initLogAccess = new WorkProjectInitLogAccess(DBFactory.KernelFactory.Value.Context);
        var projectAccess = new WorkProjectAccess(DBFactory.KernelFactory.Value.Context);
        var teamUserAccess = new WorkProjectTeamUserAccess(DBFactory.KernelFactory.Value.Context);
        var fileCatalogAccess = new WorkProjectFileCatalogAccess(DBFactory.KernelFactory.Value.Context);
        var fileAccess = new WorkProjectFileAccess(DBFactory.KernelFactory.Value.Context);
        var fileSettingAccess = new WorkProjectFileSettingAccess(DBFactory.KernelFactory.Value.Context);
        var versionLogAccess = new WorkProjectFileVersionLogAccess(DBFactory.KernelFactory.Value.Context);
        var logAccess = new WorkProjectFileLogAccess(DBFactory.KernelFactory.Value.Context);
        var backLogAccess = new WorkProjectFileBackLogAccess(DBFactory.KernelFactory.Value.Context);

        // A file-system setting row must exist before anything is logged or copied.
        var fileSetting = fileSettingAccess.Single();
        if (fileSetting == null)
        {
            return AnyDTO<Message>.Error("请先进行文件系统的基础配置", "");
        }

        // A relative StorageDir is resolved against the application base directory, and an
        // absolute one is used as is.
        var storage = Path.IsPathRooted(fileSetting.StorageDir) ? fileSetting.StorageDir : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileSetting.StorageDir);
        var ignorePatterns = string.IsNullOrWhiteSpace(fileSetting.IgnorePattern)
            ? Array.Empty<string>()
            : fileSetting.IgnorePattern.Replace("　", " ").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

        var project = projectAccess.Single(model.ProjectID);
        if (project == null)
        {
            return AnyDTO<Message>.Error("未找到当前项目记录，请联系管理员解决", "");
        }

        if (string.IsNullOrWhiteSpace(project.FileCategoryId))
        {
            return AnyDTO<Message>.Error("当前项目未创建目录，请联系管理员解决", "");
        }

        var cat = fileCatalogAccess.Single(project.FileCategoryId);
        if (cat == null)
        {
            return AnyDTO<Message>.Error("未找到当前项目的文件目录", "");
        }

        var teamUsers = teamUserAccess.ListWorkProjectTeamUsers(project.ID);
        // Member ids are captured once here. They fill the message's viewer list and the
        // access-control rebuild at the end.
        var view_users = string.Join(",",teamUsers.Select(t => t.UserId));
        
        // The log row is inserted before any file work, so each run leaves a record. Its status is
        // updated on every later exit path.
        model.ID = Guid.NewGuid().ToString();
        initLogAccess.Insert(model);
        var num = 0;
        try
        {
            // 域登录
            if (string.IsNullOrWhiteSpace(model.Domain) || string.IsNullOrWhiteSpace(model.User) || string.IsNullOrWhiteSpace(model.Password))
            {
                // With incomplete credentials, the directory check and the import run under the
                // process's own identity.
                if (!Directory.Exists(model.InitPath))
                {
                    model.Status = 2;
                    model.Remark = "同步目录不存在";
                    initLogAccess.Update(model);
                    return AnyDTO<Message>.Error("同步失败，同步目录不存在", "");
                }
                num += InitProject(ignorePatterns, model.InitPath, storage, project, cat, model, fileCatalogAccess, fileAccess, versionLogAccess, logAccess, backLogAccess);
            }
            else
            {
                // With full credentials, the directory check and every read and copy in
                // InitProject run inside IdentityScope, which ends when the using block exits.
                using (new IdentityScope(model.User, model.Domain, model.Password))
                {
                    if (!Directory.Exists(model.InitPath))
                    {
                        model.Status = 2;
                        model.Remark = "同步目录不存在";
                        initLogAccess.Update(model);
                        return AnyDTO<Message>.Error("同步失败，同步目录不存在", "");
                    }
                    num += InitProject(ignorePatterns, model.InitPath, storage, project, cat, model, fileCatalogAccess, fileAccess, versionLogAccess, logAccess, backLogAccess);
                }
            }
        }
        catch (Exception e)
        {
            // An exception sets status 1 on the log and returns the exception message. The count
            // of files imported so far is not reported.
            model.Status = 1;
            initLogAccess.Update(model);
            return AnyDTO<Message>.Error("操作失败," + e.Message, "");
        }

        // num is the total number of files imported across every recursive InitProject call.
        model.Status = 1;
        initLogAccess.Update(model);
        var msgAccess = new MessageAccess(DBFactory.KernelFactory.Value.Context);
        // The message goes to project members, and its text reports the imported file count and
        // the operator name from the log.
        var msg = new Message()
        {
            SourceKernel = (int)DccKernel.Project,
            Type = 1,
            Level = 2,
            Title = project.Name,
            Content = $"初始化发布{num}个文件，操作人：{model.AddName}。",
            ViewType = 1,// 项目成员
            ViewUsers = view_users,
            RelationID = project.ID,
        };
        this.RenderEBII(msg,model);
        this.RenderEBUI(msg,model);
        msgAccess.Insert(msg);
        
        // Access control is rebuilt for all current members after the import.
        BuildUAC(model.ProjectID, teamUsers.Select(t => t.UserId).ToArray());
        return AnyDTO<Message>.Success("操作成功", msg);
    }
    /// <summary>
    /// 初始化同步项目相关数据
    /// </summary>
    /// <param name="rootPath">同步目录</param>
    /// <param name="storageDir">文件目录(系统设置中设定)</param>
    private int InitProject(string[] ignorePatterns, string rootPath, string storageDir, WorkProject project, 
        WorkProject_FileCatalog cat, WorkProjectInitLog log, WorkProjectFileCatalogAccess catalogAccess, 
        WorkProjectFileAccess fileAccess, WorkProjectFileVersionLogAccess versionLogAccess, 
        WorkProjectFileLogAccess logAccess, WorkProjectFileBackLogAccess backLogAccess)
    {
        var num = 0;
        // Existing files of this catalog are loaded once. A source file is skipped when both its
        // title and extension equal an existing record, so re-running the import adds only new
        // files. The comparison is case-sensitive: "plan.pdf" is not skipped when "Plan.pdf"
        // exists.
        var logItems = fileAccess.GetAllByCat(new[] { cat.ID });
        // Each call, including every recursive one, resets AddTime and UpdateTime. Files in each
        // directory therefore share that directory's timestamp.
        log.AddTime = DateTime.Now;
        log.UpdateTime = log.AddTime;

        // Only files directly in rootPath are handled here. Subdirectories are handled after the
        // loop.
        foreach (string file in Directory.GetFiles(rootPath))
        {
            var objFileInfo = new FileInfo(file);
            string fileName = Path.GetFileNameWithoutExtension(objFileInfo.Name);
            string fileExtension = objFileInfo.Extension;
            long fileLength = objFileInfo.Length;
            
            // Names with no text before the extension are skipped; ".gitignore" has an empty name
            // without extension. Ignore patterns are tested against the full name with extension.
            if (string.IsNullOrWhiteSpace(fileName) || ignorePatterns.Any(pattern => MatchesPattern(fileName + fileExtension, pattern)))
            {
                continue;
            }
            
            if (logItems.Any(t => t.Title == fileName && t.Ext == fileExtension))
            {
                continue;
            }

            // Each file gets a serial code from the generator keyed by the project code, a random
            // encryption key, version 1.00 and published status.
            var fileItem = new WorkProject_File
            {
                ID = Guid.NewGuid().ToString(),
                ProjectID = cat.ProjectID,
                CatID = cat.ID,
                SerialCode = SNGeneratoer.Instance.Next(SNType.FileSN.ToString(),new EntityBase(){ID = project.Code}),
                AuthType = 1,
                EncryptKey = Guid.NewGuid().ToString("N"),
                Version = 0,
                BigVersion = 1,
                Status = (int)ProjectFileStatus.Publish,
                IsDelete = 1,
                IsPublish = true,
                LastPublishTime = log.AddTime,
                LastSignTime = log.AddTime,
                InitStatus = 1,
                Title = fileName,
                Ext = fileExtension,
                Length = fileLength,
                MimeType = new Microsoft.AspNetCore.StaticFiles.FileExtensionContentTypeProvider().TryGetContentType(file, out var mimeType) ? mimeType : "application/octet-stream",
                CheckMD5 = DrabeNex.DccCore.Utility.FileHelper.ComputeFileMd5(file)
            };
            this.RenderEBII(fileItem, log);
            this.RenderEBUI(fileItem, log);
            
            // Storage layout is the storage root, then the catalog's Template_File, then the
            // serial code, then a version-named file. Example: Template_File "2024/P001/Design",
            // serial S1 and ".pdf" give SavePath "2024/P001/Design/S1/1.00.pdf". Version 0 is
            // formatted by D2 as "00".
            var savePath = Path.Combine(cat.Template_File, fileItem.SerialCode);
            var saveDir = Path.Combine(storageDir, savePath);
            if (!Directory.Exists(saveDir))
            {
                Directory.CreateDirectory(saveDir);
            }

            var saveFile = Path.Combine(savePath,$"{fileItem.BigVersion}.{fileItem.Version:D2}{fileItem.Ext}");
            var savedPath = Path.Combine(storageDir, saveFile);
            // Overwrite is allowed, so an existing file at the target path is replaced.
            File.Copy(file, savedPath,true);
            // SavePath is stored relative to the storage root, so the root setting can be resolved
            // again later.
            fileItem.SavePath = saveFile;

            fileAccess.Insert(fileItem);
            
            #region File-Version-Log

            // Records the first version with the same length, type and checksum as the file row.
            var objFile_version_log = new WorkProject_FileVersionLog()
            {
                FileID = fileItem.ID,
                BigVersion = fileItem.BigVersion,
                Version = fileItem.Version,
                Length = fileItem.Length,
                MimeType = fileItem.MimeType,
                CheckMD5 = fileItem.CheckMD5
            };
            this.RenderEBII(objFile_version_log, log);
            this.RenderEBUI(objFile_version_log, log);
            versionLogAccess.Insert(objFile_version_log);

            #endregion

            #region File-Log

            // Marks the file's log entry with the "Init" module.
            var objFileLog = new WorkProject_FileLog
            {
                FileID = fileItem.ID,
                ModuleName = "Init",
                Description = $"同步文件"
            };
            this.RenderEBII(objFileLog, log);
            this.RenderEBUI(objFileLog, log);
            logAccess.Insert(objFileLog);

            #endregion

            #region File-Backup-Log

            // The backup entry points at the stored copy, using SavePath together with the
            // original title and extension.
            var file_backup_log = new WorkProject_FileBackLog
            {
                FileID = fileItem.ID,
                OriginFilePath = fileItem.SavePath,
                OriginFileName = fileItem.Title,
                OriginFileExt = fileItem.Ext,
                Type = 1,
                Status = 1,
            };
            this.RenderEBII(file_backup_log, log);
            this.RenderEBUI(file_backup_log, log);
            backLogAccess.Insert(file_backup_log);

            #endregion

            // num counts only files that were actually copied and recorded, not skipped ones.
            num++;
        }

        // Existing child catalogs are loaded once. Source subdirectories are processed sorted by
        // full path.
        var items = catalogAccess.GetCatalogListByParentId(cat.ID);
        var lst_dir = Directory.GetDirectories(rootPath).OrderBy(t => t).ToList();
        var index = 0;
        foreach (var dir in lst_dir)
        {
            var di_name = Path.GetFileName(dir);
            if (ignorePatterns.Any(pattern => MatchesPattern(di_name, pattern)))
            {
                continue;
            }
            // A subdirectory whose name matches an existing child catalog is merged into it.
            // Otherwise a new catalog is created. Sort_Order counts only the new ones in this
            // call. Example: A exists and B and C are new, so B gets 1 and C gets 2.
            var dir_exist = items.FirstOrDefault(t => t.Name == di_name);
            if (dir_exist != null)
            {
                num += InitProject(ignorePatterns, dir, storageDir, project, dir_exist, log, catalogAccess, fileAccess, versionLogAccess, logAccess, backLogAccess);
            }
            else
            {
                index++;
                // A new catalog from import extends its parent's Template_File path. Unlike
                // template catalogs, it sets no flags or permission fields here.
                var objItem = new WorkProject_FileCatalog
                {
                    ID = Guid.NewGuid().ToString(),
                    ProjectID = cat.ProjectID,
                    ParentID = cat.ID,
                    Name = di_name,
                    Template_File = Path.Combine(cat.Template_File, di_name),
                    Sort_Order = index
                };
                this.RenderEBII(objItem, log);
                this.RenderEBUI(objItem, log);
                catalogAccess.Insert(objItem);
                
                num += InitProject(ignorePatterns, dir, storageDir, project, objItem, log, catalogAccess, fileAccess, versionLogAccess, logAccess, backLogAccess);
            }
        }

        return num;
    }

    /// <summary>
    /// Matching is case-sensitive because no RegexOptions are passed.
    /// </summary>
    private static bool MatchesPattern(string name, string pattern)
    {
        return Regex.IsMatch(name, WildcardToRegex(pattern));
    }

    private static string WildcardToRegex(string pattern)
    {
        // The pattern is escaped first, then the escaped "*" and "?" become ".*" and ".", and the
        // result is anchored at both ends. Example: "*.tmp" becomes "^.*\.tmp$", which matches
        // "a.tmp" but not "a.tmp1".
        return "^" + Regex.Escape(pattern)
                        .Replace("\\*", ".*")
                        .Replace("\\?", ".") + "$";
    }

    #endregion
}

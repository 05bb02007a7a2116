/*
 * Serves the authorized web actions for work projects. These actions resolve a message to the
 * project or file it points at, page and list projects, and edit project types and groups. They
 * also list team members and run project initialization with its logs and notifications. Each
 * action fetches its services from Kernel.ServiceFinder on every call, so the module keeps no
 * state of its own between requests, and replies with an AjaxResult. The list actions first load
 * one page of rows and then load the related types, groups, team users or init logs in bulk for
 * the whole page. They join these in memory with FirstOrDefault, which avoids one query per row.
 * Saves, project deletion and initialization pass their model through the base class's
 * RenderInputBaseModel before the service call.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.AI.TemplateBuilder;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Kernel.CSharpCore;
using DrabeNex.DccService.KernelModules.Project.Admin.Models;
using SF = DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using P = DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using P2 = DrabeNex.DccService.KernelModules.Project.Core.Services;


namespace DrabeNex.DccService.KernelModules.Project.Admin;

/// <summary>
/// Kernel module class whose public AjaxResult methods are the module's actions.
/// </summary>
[MADescription]
public class WorkProjectModule : BaseKernelModule
{

    /// <summary>
    /// The two strings go straight to BaseKernelModule and are not used anywhere else in this
    /// class.
    /// </summary>
    public WorkProjectModule() : base("简技文控", "rfdcc")
    {
    }
    /// <summary>
    /// Every action in this module carries this same attribute, which admits the User, Admin and
    /// SupperAdmin user types.
    /// </summary>
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult MessageLocateToLink(string id)
    {
        // A blank id is rejected before any service lookup, so no query runs on empty input.
        if(string.IsNullOrWhiteSpace(id))
        {
            return AjaxResult.Error("缺少消息Id");
        }
        var service = Kernel.ServiceFinder.GetService<MessageService>();
        var message =service.SingleByID(id);
        if(message == null)
        {
            return AjaxResult.Error("消息不存在或已被删除");
        }
        // The log row ties the found message to the current online user, and it is only created
        // once the message is known to exist.
        var messageLog = new SF.Message_Log
        {
            MessageId = message.ID,
            UserId = CurOnline.UserId
        };
        // The log goes through the base class's input rendering with updateInsertInfo set before
        // it is stored. The other logging actions below follow the same order: create, render,
        // then add.
        RenderInputBaseModel(messageLog, updateInsertInfo: true);
        service.AddMessageLog(messageLog);
        return AjaxResult.Success();
    }
    
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult MessageLocateToFile(string id,string msgId)
    {
        // The file id is checked before the message id, so when both are blank the caller sees the
        // file error first.
        if(string.IsNullOrWhiteSpace(id))
        {
            return AjaxResult.Error("当前消息无法定位到指定文件");
        }
        if(string.IsNullOrWhiteSpace(msgId))
        {
            return AjaxResult.Error("缺少消息Id");
        }
        var ms = Kernel.ServiceFinder.GetService<MessageService>();
        var message = ms.SingleByID(msgId);
        if(message == null)
        {
            return AjaxResult.Error("消息不存在或已被删除");
        }
        // The file is looked up only after the message is confirmed. The log is written only when
        // the file is found, so a failed locate leaves no log row.
        var file = Kernel.ServiceFinder.GetService<P2.WorkProjectFileService>().SingleWorkProjectFile(id);
        if (file !=null)
        {
            var messageLog = new SF.Message_Log
            {
                MessageId = message.ID,
                UserId = CurOnline.UserId
            };
            RenderInputBaseModel(messageLog, updateInsertInfo: true);
            ms.AddMessageLog(messageLog);
            // ProjectID, CatID and ID together give the client what it needs to open the file
            // inside its project category.
            return AjaxResult.Success(new { ProjectID =file.ProjectID,CatID=file.CatID,ID=file.ID});
        }
        return AjaxResult.Error("消息对应的文件已移动或者删除");
    }
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult MessageLocateToProject(string id)
    {
        // No blank check is made on id here. A missing message is reported through the null check
        // that follows.
        var ms = Kernel.ServiceFinder.GetService<MessageService>();
        var message = ms.SingleByID(id);
        if(message == null)
        {
            return AjaxResult.Error("未找到当前消息记录");
        }
        // RelationID is the key of the target, and its meaning depends on message.Type below.
        if(string.IsNullOrWhiteSpace(message.RelationID))
        {
            return AjaxResult.Error("当前消息记录信息缺失");
        }
        // Types 1 and 2 treat RelationID as a project ID, and any other type treats it as a work
        // project file ID. For example, Type 2 with RelationID "p1" calls
        // ProjectService.Single("p1"), while Type 3 looks up file "p1".
        if(message.Type==1 || message.Type==2)
        {
            //项目
            var project =Kernel.ServiceFinder.GetService<P2.ProjectService>().Single(message.RelationID);
            if(project == null)
            {
                return AjaxResult.Error("当前消息无法定位到指定项目");
            }
            var messageLog = new SF.Message_Log
            {
                MessageId = message.ID,
                UserId = CurOnline.UserId
            };
            RenderInputBaseModel(messageLog, updateInsertInfo: true);
            ms.AddMessageLog(messageLog);
            // A project target has no file, so ID is sent as an empty string and CatID is taken
            // from the project's FileCategoryId.
            return AjaxResult.Success(new { ProjectID = project.ID, CatID = project.FileCategoryId,ID="" });
        }
        else
        {
            //文件、文件批注
             var file = Kernel.ServiceFinder.GetService<P2.WorkProjectFileService>().SingleWorkProjectFile(message.RelationID);
             if(file == null)
             {
                return AjaxResult.Error("当前消息无法定位到指定项目");
             }
             var messageLog = new SF.Message_Log
            {
                MessageId = message.ID,
                UserId = CurOnline.UserId
            };
            RenderInputBaseModel(messageLog, updateInsertInfo: true);
            ms.AddMessageLog(messageLog);
            // The file branch returns the same shape as MessageLocateToFile, so the client handles
            // both replies alike.
            return AjaxResult.Success(new { ProjectID =file.ProjectID,CatID=file.CatID,ID=file.ID});
        }
    }
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult ListWorkProject(string kw,int? status=null)
    {
        var list = new List<object>();
        var service = Kernel.ServiceFinder.GetService<P2.ProjectService>();
        // A page size of 99999 makes this a single page that holds in practice every matching
        // project. kw is trimmed, and a null kw stays null.
        var pageList = service.PageWorkProjectList(new PageInfo{PageSize=99999},kw?.Trim(),status);
        if(pageList!=null && pageList.Count>0)
        {
            // Types and groups are loaded in full, and team users are loaded only for the IDs on
            // this page. Each row is then matched in memory.
            var types = service.ListWorkProjectType();
            var groups = service.ListWorkProjectGroup();
            var projectIDs = pageList.Select(t=>t.ID).ToArray();
            var teamUsers = service.ListWorkProjectTeamUsers(projectIDs);
            foreach (var entity in pageList)
            {
                var entityType = types.FirstOrDefault(t=>t.ID==entity.WorkProjectType);
                var entityGroup = groups.FirstOrDefault(t=>t.ID==entity.WorkProjectGroup);
                // If several team users of a project are managers, the first one in teamUsers
                // order supplies ManagerName. With no manager the name is an empty string.
                var manager = teamUsers.FirstOrDefault(t=>t.ProjectID==entity.ID && t.IsManager);
                list.Add(new 
                {
                    ID = entity.ID,
                    Code = entity.Code,
                    Name = entity.Name,
                    Sort = entity.Sort,
                    Status = entity.Status,
                    IsCheck=entity.IsCheck,
                    IsAudit=entity.IsAudit,
                    AddName = entity.AddName,
                    AddTime = entity.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    WorkProjectTypeName=entityType?.Name??"",
                    WorkProjectGroupName = entityGroup?.Name??"",
                    ManagerName=manager?.Name??"",
                    Major =OSRuntime.GetParameterDictionary("projectitems")
                });
            }    
        }
        // An empty or null page still returns success with an empty list.
        return AjaxResult.Success(list);
    }

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectIndex(string kw,int? status=null,int? pageIndex=null,int? pageSize=null)
    {
        // CommonIndexModel builds its Pager from pageIndex and pageSize. The service pages with
        // that Pager, and the rows are appended to data.Results, so the reply carries both paging
        // info and results.
        var data = new CommonIndexModel(pageIndex, pageSize);
        var service = Kernel.ServiceFinder.GetService<P2.ProjectService>();
        var pageList = service.PageWorkProjectList(data.Pager, kw?.Trim(),status);
        if(pageList!=null && pageList.Count>0)
        {
            var types = service.ListWorkProjectType();
            var groups = service.ListWorkProjectGroup();
            var projectIDs = pageList.Select(t=>t.ID).ToArray();
            var teamUsers = service.ListWorkProjectTeamUsers(projectIDs);
            foreach (var entity in pageList)
            {
                var entityType = types.FirstOrDefault(t=>t.ID==entity.WorkProjectType);
                var entityGroup = groups.FirstOrDefault(t=>t.ID==entity.WorkProjectGroup);
                var manager = teamUsers.FirstOrDefault(t=>t.ProjectID==entity.ID && t.IsManager);
                // The row shape matches ListWorkProject except that Major is left out.
                data.Results.Add(new 
                {
                    ID = entity.ID,
                    Code = entity.Code,
                    Name = entity.Name,
                    Sort = entity.Sort,
                    Status = entity.Status,
                    IsCheck=entity.IsCheck,
                    IsAudit=entity.IsAudit,
                    AddName = entity.AddName,
                    AddTime = entity.AddTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    WorkProjectTypeName=entityType?.Name??"",
                    WorkProjectGroupName = entityGroup?.Name??"",
                    ManagerName=manager?.Name??""
                });
            }    
        }
        return AjaxResult.Success(data);
    }

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectDetail(string id)
    {
        try
        {
            var service = Kernel.ServiceFinder.GetService<P2.ProjectService>();
            var entity = service.SingleWorkProject(id);
            // A missing project is logged as a warning and returned as a success whose ID is
            // empty, not as an error. Callers must test ID to tell the two cases apart.
            if(entity == null)
            {
                LogHelper.Warn("获取项目WorkProject详情失败，项目ID："+id);
                return AjaxResult.Success(new { ID=""});
            }
            // One team user query feeds the four ID lists. Members holds every team user,
            // including managers, checkers and auditors.
            var teamUsers = service.ListWorkProjectTeamUsers(new[] { id });
            var members = teamUsers.Select(t=>t.UserId).ToList();
            var manager = teamUsers.Where(t=>t.IsManager).Select(t=>t.UserId).ToList();
            var checkers =teamUsers.Where(t=>t.IsChecker).Select(t=>t.UserId).ToList();
            var auditors = teamUsers.Where(t=>t.IsAuditor).Select(t=>t.UserId).ToList();
            // The select options come from the active team users, which is a separate query from
            // the team user IDs above.
            var modelMembers=service.GetWorkProjectActiveTeamUsers(id);
            var managerOption = modelMembers.Select(t=>new {ID=t.UserId,Name=t.Name}).ToList();
            // The current session user is left out of this option list. When there is no session
            // the comparison is against null, so every member with a non-null UserId is kept.
            var memberOption = modelMembers.Where(t=>t.UserId!=this.Context.Session?.UserId).Select(t=>new {ID=t.UserId,Name=t.Name}).ToList();
            var checkerOption = modelMembers.Where(t=>t.IsChecker).Select(t=>new {ID=t.UserId,Name=t.Name}).ToList();
            var auditorOption = modelMembers.Where(t=>t.IsAuditor).Select(t=>new {ID=t.UserId,Name=t.Name}).ToList();

            return AjaxResult.Success(new
            {
                ID = entity.ID,
                WorkProjectType = entity.WorkProjectType,
                WorkProjectGroup = entity.WorkProjectGroup,
                Year =entity.Year,
                Code=entity.Code,
                Name=entity.Name,
                Sort=entity.Sort,
                Status=entity.Status,
                TemplateId =entity.TemplateId,
                IsCheck=entity.IsCheck,
                IsAudit=entity.IsAudit,
                Members=members,
                Managers=manager,
                Checkers=checkers,
                Auditors=auditors,
                MemberSelects=managerOption,
                MemberExcuteCurrentSelects=memberOption,
                CheckerSelects=checkerOption,
                AuditorSelects=auditorOption
            });
        }
        catch(System.Exception ex)
        {
            // Any exception is logged and turned into an error whose text includes the exception
            // message.
            LogHelper.Error(ex, "获取项目WorkProject详情失败");
            return AjaxResult.Error("获取项目WorkProject详情失败:"+ex.Message);
        }
        
    }

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectSave(P.WorkProject model,string Manager,string Members,string Checkers,string Auditors)
    {
        // RenderInputBaseModel runs on the model before the save, as in the other save actions.
        RenderInputBaseModel(model,true);
        // The service takes Members before Manager, which is the reverse of this action's
        // parameter order. Keep the arguments mapped by name if either signature changes.
        var dto = Kernel.ServiceFinder.GetService<P2.ProjectService>().SaveWorkProject(model,Members,Manager,Checkers,Auditors);
        return AjaxResult.ByDto(dto);
    }

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectDelete(string ids)
    {
        // A null model is passed and the returned entity is handed to DelWorkProject together with
        // the ids string.
        var userEntity = RenderInputBaseModel(null, true);
        var dto = Kernel.ServiceFinder.GetService<P2.ProjectService>().DelWorkProject(userEntity,ids);
        return AjaxResult.ByDto(dto);
    }
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectSelectUser()
    {
        // The user ID comes from the session and is null when no session exists. The value 2 is
        // passed through unchanged and only ID and Name are returned.
        var userID = this.Context.Session?.UserId;
        var data = Kernel.ServiceFinder.GetService<P2.ProjectService>().GetUserWorkProject(userID,2).Select(t=>new {ID=t.ID,Name=t.Name}).ToList();
        return AjaxResult.Success(data);
    }

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectCatalogDetail(string projectID)
    {
        // This action has no logic of its own and returns the service's result as given.
        var dto = Kernel.ServiceFinder.GetService<P2.ProjectService>().WorkProjectCatalogDetail(projectID);
        return AjaxResult.ByDto(dto);
    }

    #region 项目类型

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectTypeIndex(string kw,int? status=null,int? pageIndex=null,int? pageSize=null)
    {
        // Types are paged in the same way as projects in WorkProjectIndex, with kw trimmed and an
        // optional status filter.
        var data = new CommonIndexModel(pageIndex, pageSize);
        var list = Kernel.ServiceFinder.GetService<P2.ProjectService>().PageWorkProjectType(data.Pager,kw?.Trim(),status);
        if(list!=null && list.Count>0)
        {
            foreach (var entity in list)
            {
                data.Results.Add(new 
                {
                    ID = entity.ID,
                    Name =entity.Name,
                    Sort = entity.Sort,
                    Tag =entity.Tag,
                    Status = entity.Status,
                    AddName = entity.AddName,
                    AddTime = entity.AddTime.ToString("yyyy-MM-dd HH:mm:ss")
                });
            }    
        }
        return AjaxResult.Success(data);
    }

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectTypeDetail(string id)
    {
        // A missing or unknown id yields a new empty WorkProject_Type instead of an error, so the
        // same call can fill a blank form for a new type.
        var entity = Kernel.ServiceFinder.GetService<P2.ProjectService>().SingleWorkProjectType(id);
        if(entity == null)
        {
            entity=new P.WorkProject_Type();
        }
        return AjaxResult.Success(entity);
    }

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectTypeSave(P.WorkProject_Type model)
    {
        RenderInputBaseModel(model,true);
        var dto = Kernel.ServiceFinder.GetService<P2.ProjectService>().SaveWorkProjectType(model);
        return AjaxResult.ByDto(dto);
    }
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectTypeDelete(string ids)
    {
        // Unlike the save actions, this delete does not go through RenderInputBaseModel and passes
        // only ids.
        var dto = Kernel.ServiceFinder.GetService<P2.ProjectService>().DeleteWorkProjectType(ids);
        return AjaxResult.ByDto(dto);
    }
    
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectTypeSelect()
    {
        // The arguments null and 0 are passed through unchanged.
        var data= Kernel.ServiceFinder.GetService<P2.ProjectService>().ListWorkProjectType(null, 0);
        var items= data.Select(t=>new {
            ID=t.ID,
            Name=t.Name+"("+t.Tag+")"
        }).ToList();
        return AjaxResult.Success(items);
    }
    #endregion
    #region 项目组
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectGroupIndex(string kw,int? status=null,int? pageIndex=null,int? pageSize=null)
    {
        var data = new CommonIndexModel(pageIndex, pageSize);
        // Groups are paged like types, and the row shape leaves out Tag.
        var list = Kernel.ServiceFinder.GetService<P2.ProjectService>().PageWorkProjectGroup(data.Pager,kw?.Trim(),status);
        if(list!=null && list.Count>0)
        {
            foreach (var entity in list)
            {
                data.Results.Add(new 
                {
                    ID = entity.ID,
                    Sort = entity.Sort,
                    Name =entity.Name,
                    Status = entity.Status,
                    AddName = entity.AddName,
                    AddTime = entity.AddTime.ToString("yyyy-MM-dd HH:mm:ss")
                });
            }    
        }
        return AjaxResult.Success(data);
    }

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectGroupDetail(string id)
    {
        // As with types, a missing group is replaced by a new empty WorkProject_Group.
        var entity = Kernel.ServiceFinder.GetService<P2.ProjectService>().SingleWorkProjectGroup(id);
        if(entity == null)
        {
            entity=new P.WorkProject_Group();
        }
        return AjaxResult.Success(entity);
    }

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectGroupSave(P.WorkProject_Group model)
    {
        RenderInputBaseModel(model,true);
        var dto = Kernel.ServiceFinder.GetService<P2.ProjectService>().SaveWorkProjectGroup(model);
        return AjaxResult.ByDto(dto);
    }
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectGroupDelete(string ids)
    {
        var dto = Kernel.ServiceFinder.GetService<P2.ProjectService>().DeleteWorkProjectGroup(ids);
        return AjaxResult.ByDto(dto);
    }
    
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectGroupSelect()
    {
        // The arguments null and 0 are passed through unchanged. The option text is the bare group
        // name, with no tag added.
        var data= Kernel.ServiceFinder.GetService<P2.ProjectService>().ListWorkProjectGroup(null, 0);
        var items= data.Select(t=>new {
            ID=t.ID,
            Name=t.Name
        }).ToList();
        return AjaxResult.Success(items);
    }

    #endregion

    #region 项目成员
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult<List<ProjectTeamUserDto>> ProjectUsers(string projectId)
    {
        var list = new List<ProjectTeamUserDto>();
        // Display names are fetched from UserService one user at a time, so each team member costs
        // a separate lookup.
        var users = Kernel.ServiceFinder.GetService<P2.ProjectService>().GetWorkProjectTeamUsers(projectId);
        foreach (var item in users)
        {
            var projectTeamUserDto = new ProjectTeamUserDto
            {
                UserId = item.UserId,
                Name = Kernel.ServiceFinder.GetService<UserService>().GetUserById(item.UserId)?.DisplayName ?? ""
            };
            list.Add(projectTeamUserDto);
        }
        return  AjaxResult<List<ProjectTeamUserDto>>.Success(list);
    }

        #endregion
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult AppUserSelect(string appId)
    {
        // This action has no logic of its own and returns the list from UserService.AppUserSelect
        // as given.
        var list = Kernel.ServiceFinder.GetService<UserService>().AppUserSelect(appId);
        return AjaxResult.Success(list);
    }


    #region 项目初始化记录
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectInitIndex(string kw,int? pageIndex=null,int? pageSize=null)
    {
        var data = new CommonIndexModel(pageIndex, pageSize);
        // Projects are paged without a status filter, and the last init log of each page row is
        // then fetched in one call.
        var pList = Kernel.ServiceFinder.GetService<P2.ProjectService>().PageWorkProjectList(data.Pager,kw?.Trim());
        if(pList!=null && pList.Count>0)
        {
            //项目ID集合
            var projectIds = pList.Select(t=>t.ID).ToArray();
            var list = Kernel.ServiceFinder.GetService<P2.ProjectService>().GetLastWorkProjectInitLogs(projectIds);
            foreach (var entity in pList)
            {
                // A project with no init log still appears, with an empty InitPath and InitTime.
                var log = list.FirstOrDefault(t=>t.ProjectID==entity.ID);
                data.Results.Add(new 
                {
                   ID = entity.ID,
                   Name= entity.Name,
                   InitPath= log?.InitPath??"",
                   InitTime= log?.AddTime.ToString("yyyy-MM-dd HH:mm:ss")??""
                });
            }
        }
        return AjaxResult.Success(data);
    }
    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectLastInitLog(string projectId)
    {
         // When logs exist, the first entry of the returned list is sent back.
         var lastLastResult = Kernel.ServiceFinder.GetService<P2.ProjectService>().GetLastWorkProjectInitLogs(new string[] { projectId });
        if(lastLastResult.Count>0)
        {
            return AjaxResult.Success(lastLastResult.First());
        }
        // With no log yet, an unsaved WorkProjectInitLog is built and prefilled from the setting's
        // domain, user name and password. The client gets the same shape in both cases.
        var setting= Kernel.ServiceFinder.GetService<P2.WorkProjectFileService>().SingleSetting();
        return AjaxResult.Success(new P.WorkProjectInitLog
        {
            ProjectID = projectId,
            Domain = setting.InitDomain,
            User = setting.InitDomainUserName,
            Password=setting.InitDomainPassword
        });
    }

    [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
    public AjaxResult WorkProjectInit(P.WorkProjectInitLog model)
    {
        RenderInputBaseModel(model,true);
        // The model is rendered first and then initialized through ProjectService. The result
        // carries a message to send out on success.
        var result= Kernel.ServiceFinder.GetService<P2.ProjectService>().WorkProjectInit(model);
        // Notifications go out only when the result checks as successful and its message has a
        // non-blank title.
        if(result.CheckSuccess("Success"))
        {
            var message=result.ResultData;
            if(!string.IsNullOrWhiteSpace(message.Title))
            {
                var userIDs = message.GetTopicMessageUsers();
                foreach (var userID in userIDs)
                {
                    // One topic message is added for each user from GetTopicMessageUsers, using
                    // the Font Awesome class "fa fa-comment" as the icon. The three trailing
                    // arguments are empty strings.
                    AddTopicMessage(message.Title,message.Content,"fa fa-comment",userID,"","","");
                }    
            }
        }
        // The service result is returned unchanged whether or not any notification was sent.
        return AjaxResult.ByDto(result);
    }
    #endregion
}

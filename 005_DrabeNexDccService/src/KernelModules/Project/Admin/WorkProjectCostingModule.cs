/*
 * Serves the work-hour costing actions for operation plans and operation logs, and builds
 * per-project hour charts. The actions reach OperationService, ProjectService and UserService
 * through Kernel.ServiceFinder and map stored entities to DTOs, looking up project names, user
 * display names, plan titles and allocated-hour sums once per row. Plans and logs share a status
 * rule: OperatePlanSave and OperateSave create records with status 1, and status 2, which the
 * messages treat as submitted, blocks edit and delete. PlanAllocate splits a plan's hour budget
 * into one log per user, while OperateSubmit, BatchSaveOperationLogs and SyncWorkHour write logs
 * for outside callers, the current user or another platform. Most writes first pass the entity to
 * RenderInputBaseModel; SyncWorkHour sets its audit fields by hand instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;

using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;

using DrabeNex.DccService.Framework;
using DrabeNex.DccService.Framework.AI.TemplateBuilder;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Kernel.CSharpCore;

using DrabeNex.DccService.KernelModules.Project.Admin.Models;

using DrabeNex.DccService.KernelModules.Project.Models;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.KernelModules.Project.Core.Services;

using static DrabeNex.DccService.Framework.OSRuntime;

namespace DrabeNex.DccService.KernelModules.Project.Admin
{
    /// <summary>
    /// Kernel module whose public methods return AjaxResult envelopes. Errors are reported as
    /// AjaxResult.Error with code 500 rather than by throwing, so callers must inspect the result.
    /// </summary>
    [MADescription]
    public class WorkProjectCostingModule : BaseKernelModule
    {
        /// <summary>
        /// Holds no fields of its own. Every action works only through the services found via
        /// Kernel and through helpers of BaseKernelModule, so the module keeps no state between
        /// calls.
        /// </summary>
        public WorkProjectCostingModule() : base("Costing", "costing")
        {
        }

        /// <summary>
        /// Returns one page of operation plans filtered by project, keyword, date range and status.
        /// Each row gets the project name and the hours already allocated to that plan.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult OperatePlanList(string projectId, string kw, DateTime? begin = null, DateTime? end = null, int? status = null, int pageIndex = 1, int pageSize = 10)
        {
            // The paging values go into vm.Pager, and the service cuts the page from it. Results
            // starts as an empty list, so a page with no matches returns an empty list, not null.
            OperatePlanIndexModel vm = new OperatePlanIndexModel(kw, pageIndex, pageSize)
            {
                Results = new List<OperationPlanDto>()
            };

            // Attaches the project list that ListWorkProjects returns for an empty search string.
            // It is fetched once per request, not once per row.
            vm.Projects = Kernel.ServiceFinder.GetService<ProjectService>().ListWorkProjects(string.Empty);

            // Each row costs two more service calls, one for the project name and one for the hour
            // sum. A page of 10 plans therefore makes about 20 extra lookups.
            foreach (var item in Kernel.ServiceFinder.GetService<OperationService>().PageOperationPlanList(vm.Pager, projectId, kw, begin, end, status))
            {
                // PlanedHours comes from the same SumOperateHourByPlanId total that PlanAllocate
                // checks against TotalHours. For example, TotalHours 40 with PlanedHours 24 leaves
                // 16 hours that PlanAllocate will still accept. A plan whose project cannot be
                // found gets an empty ProjectName instead of failing.
                vm.Results.Add(new OperationPlanDto()
                {
                    End = item.End,
                    AddTime = item.AddTime,
                    Begin = item.Begin,
                    ID = item.ID,
                    PlanContent = item.PlanContent,
                    TotalHours = item.TotalHours,
                    PlanFiles = item.PlanFiles,
                    PlanTitle = item.PlanTitle,
                    ProjectId = item.ProjectId,
                    ProjectName = Kernel.ServiceFinder.GetService<ProjectService>().SingleWorkProject(item.ProjectId)?.Name ?? "",
                    PublishTime = item.PublishTime,
                    Status = item.Status,
                    UpdateTime = item.UpdateTime,
                    PlanedHours = Kernel.ServiceFinder.GetService<OperationService>().SumOperateHourByPlanId(item.ID),
                });
            }

            return AjaxResult.Success(vm);
        }

        /// <summary>
        /// Unpaged version of OperatePlanList for one project and an optional status. It has the
        /// same per-row project-name and allocated-hour lookups and returns a typed list.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult<List<OperationPlanDto>> ListPlans(string projectId, int? status = null)
        {
            var olist = new List<OperationPlanDto>();

            foreach (var item in Kernel.ServiceFinder.GetService<OperationService>().ListOperationPlan(projectId, status))
            {
                olist.Add(new OperationPlanDto()
                {
                    End = item.End,
                    AddTime = item.AddTime,
                    Begin = item.Begin,
                    ID = item.ID,
                    PlanContent = item.PlanContent,
                    PlanFiles = item.PlanFiles,
                    PlanTitle = item.PlanTitle,
                    TotalHours = item.TotalHours,
                    ProjectId = item.ProjectId,
                    ProjectName = Kernel.ServiceFinder.GetService<ProjectService>().SingleWorkProject(item.ProjectId)?.Name ?? "",
                    PublishTime = item.PublishTime,
                    Status = item.Status,
                    UpdateTime = item.UpdateTime,
                    PlanedHours = Kernel.ServiceFinder.GetService<OperationService>().SumOperateHourByPlanId(item.ID),
                });
            }

            // The typed AjaxResult keeps the list as List<OperationPlanDto>.
            return AjaxResult<List<OperationPlanDto>>.Success(olist);
        }

        /// <summary>
        /// Fetches one plan as a DTO with its project name and allocated-hour sum. An empty id
        /// returns an error before any lookup.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult OperatePlanGet(string id = "")
        {
            if (string.IsNullOrEmpty(id))
            {
                return AjaxResult.Error("缺少参数", 500);
            }

            // When the lookup returns null, a new OperationPlan takes its place. The DTO below is
            // then built from that object's default values.
            var existModel = Kernel.ServiceFinder.GetService<OperationService>().SingleOperationPlan(id) ?? new OperationPlan();

            if (existModel == null)
            {
                return AjaxResult.Error("记录不存在或已被删除", 500);
            }

            // PlanedHours is summed by the id argument rather than by existingModel.ID.
            return AjaxResult.Success(new OperationPlanDto()
            {
                End = existModel.End,
                AddTime = existModel.AddTime,
                Begin = existModel.Begin,
                ID = existModel.ID,
                PlanContent = existModel.PlanContent,
                TotalHours = existModel.TotalHours,
                PlanFiles = existModel.PlanFiles,
                PlanTitle = existModel.PlanTitle,
                ProjectId = existModel.ProjectId,
                ProjectName = Kernel.ServiceFinder.GetService<ProjectService>().SingleWorkProject(existModel.ProjectId)?.Name ?? "",
                PublishTime = existModel.PublishTime,
                Status = existModel.Status,
                UpdateTime = existModel.UpdateTime,
                PlanedHours = Kernel.ServiceFinder.GetService<OperationService>().SumOperateHourByPlanId(id),
            });
        }

        /// <summary>
        /// Deletes one or more plans given as a comma-separated id list. It succeeds even if some
        /// ids match nothing.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult OperatePlanDel(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return AjaxResult.Error("参数错误", 500);
            }

            // StringSplitOptions.None keeps empty entries, so "a,,b" yields three ids, one of them
            // empty. Both the status check and the delete loop see that empty id.
            var idArr = id.Split(',', StringSplitOptions.None);
            // A submitted plan anywhere in the list refuses the whole delete before any is removed;
            // an id no longer there is passed over.
            if (idArr.Any(item => Kernel.ServiceFinder.GetService<OperationService>().SingleOperationPlan(item)?.Status == 2))
            {
                return AjaxResult.Error("已提交,无法删除", 500);
            }
            // Each id is deleted by its own service call. No transaction is visible here, so a
            // failure in the middle leaves the earlier ids already deleted.
            foreach (var item in idArr)
            {
                Kernel.ServiceFinder.GetService<OperationService>().DeleteOperationPlan(item);
            }

            return AjaxResult.Success();
        }

        /// <summary>
        /// Sets a plan's status after checking that the plan exists. The target status is passed to
        /// the service as given.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult OperatePlanStatus(string id, int status)
        {
            if (string.IsNullOrEmpty(id))
            {
                return AjaxResult.Error("缺少id", 500);
            }

            var sourceModel = Kernel.ServiceFinder.GetService<OperationService>().SingleOperationPlan(id);
            if (sourceModel == null)
            {
                return AjaxResult.Error("记录不存在", 500);
            }

            // RenderInputBaseModel is called with no entity, and the model it returns is handed to
            // the service along with the id and status.
            var model = RenderInputBaseModel(null, true);

            // ByDto builds the response from whatever ChangeOperationPlanStatus returns.
            return AjaxResult.ByDto(Kernel.ServiceFinder.GetService<OperationService>().ChangeOperationPlanStatus(id, status, model));
        }

        /// <summary>
        /// Allocates dto.Hours to each user in the comma-separated dto.Users list. Each user gets
        /// one operation log on the plan, and the request is refused if the total would exceed the
        /// plan's TotalHours.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        [HttpPost]
        public AjaxResult PlanAllocate(OperateHourAllocateSubmitDto dto)
        {
            if (string.IsNullOrEmpty(dto.Id))
            {
                return AjaxResult.Error("缺少计划Id", 500);
            }

            if (string.IsNullOrEmpty(dto.Users))
            {
                return AjaxResult.Error("缺少分配对象", 500);
            }

            // Zero or negative hours are rejected here, so every log created below carries a
            // positive PreCostHour.
            if (dto.Hours <= 0)
            {
                return AjaxResult.Error("分配工时应该大于0", 500);
            }

            var plan = Kernel.ServiceFinder.GetService<OperationService>().SingleOperationPlan(dto.Id);
            if (plan == null)
            {
                return AjaxResult.Error("计划不存在", 500);
            }

            // allocated is what the plan's existing logs already use, from SumOperateHourByPlanId.
            var allocated = Kernel.ServiceFinder.GetService<OperationService>().SumOperateHourByPlanId(dto.Id);
            // Duplicate or empty entries are not removed. "a,a" counts as two users and creates
            // two logs for "a".
            var uarr = dto.Users.Split(',', StringSplitOptions.None);
            // The check is all or nothing and runs before any write. For example, allocated 10,
            // Hours 4 and users "a,b,c" give 10 + 4 × 3 = 22. With TotalHours 20 the whole request
            // is refused; with TotalHours 22 it passes, because only a strictly larger total
            // fails.
            if (allocated + dto.Hours * uarr.Length > plan.TotalHours)
            {
                return AjaxResult.Error("计划的预估工时不足以支持本次分配", 500);
            }

            // Every created log copies the same dates, hours, type and title. Year and Month come
            // from dto.Begin, so an allocation spanning two months is filed under its start month.
            foreach (var item in uarr)
            {
                OperationLog logItem = new OperationLog()
                {
                    PlanId = dto.Id,
                    ProjectId = plan.ProjectId,
                    Begin = dto.Begin,
                    End = dto.End,
                    PreCostHour = dto.Hours,
                    Year = dto.Begin.Year,
                    Month = dto.Begin.Month,
                    OperateType = dto.OperateType,
                    Title = dto.Title,
                    UserId = item,
                };
                // Each log passes through RenderInputBaseModel before it is added.
                RenderInputBaseModel(logItem, true);
                Kernel.ServiceFinder.GetService<OperationService>().AddOperationLog(logItem);
            }

            return AjaxResult.Success("保存成功!");
        }

        /// <summary>
        /// Creates or updates a plan. A non-empty ID means update; otherwise a new plan is added.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult OperatePlanSave(OperationPlan model)
        {
            // ProjectId and PlanContent are required for both create and update.
            if (string.IsNullOrEmpty(model.ProjectId))
            {
                return AjaxResult.Error("缺少项目Id", 500);
            }

            if (string.IsNullOrEmpty(model.PlanContent))
            {
                return AjaxResult.Error("请输入工作小结", 500);
            }

            if (!string.IsNullOrEmpty(model.ID))
            {
                // A plan stored with status 2 cannot be changed. The check reads the stored
                // record, not the incoming model, so a client cannot bypass it by sending a
                // different status.
                if (Kernel.ServiceFinder.GetService<OperationService>().SingleOperationPlan(model.ID).Status == 2)
                {
                    return AjaxResult.Error("已提交,无法修改", 500);
                }

                RenderInputBaseModel(model, true);
                // An update keeps the Status sent by the client, because only new plans have their
                // status set here.
                Kernel.ServiceFinder.GetService<OperationService>().UpdateOperationPlan(model);
                return AjaxResult.Success("保存成功!");
            }
            // New plans always start at status 1, whatever the client sent.
            model.Status = 1;
            RenderInputBaseModel(model, true);
            return AjaxResult.ByDto(Kernel.ServiceFinder.GetService<OperationService>().AddOperationPlan(model));
        }

        /// <summary>
        /// Returns one page of operation logs filtered by project, plan, date range, keyword, type,
        /// user and status. Each row is enriched with user, plan and project names.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult OperateList(string projectId, string planId, DateTime? begin, DateTime? end, string kw, int? type, string userid, int? status = null, int pageIndex = 1, int pageSize = 10)
        {
            OperateIndexModel vm = new OperateIndexModel(kw, pageIndex, pageSize)
            {
                Results = new List<OperationLogDto>()
            };

            vm.Projects = Kernel.ServiceFinder.GetService<ProjectService>().ListWorkProjects(string.Empty);

            // All filters are passed straight through to PageOperationLogList, which applies them
            // and cuts the page through vm.Pager.
            foreach (var item in Kernel.ServiceFinder.GetService<OperationService>().PageOperationLogList(vm.Pager, projectId, planId, begin, end, kw, type, userid, status))
            {
                // Each row makes up to three extra lookups. PlanTitle and ProjectName are skipped
                // when their id is empty, and any lookup that finds nothing yields an empty
                // string.
                vm.Results.Add(new OperationLogDto()
                {
                    Title = item.Title,
                    OperateContent = item.OperateContent,
                    AddTime = item.AddTime,
                    Begin = item.Begin,
                    End = item.End,
                    CostHour = item.CostHour,
                    DisplayName = Kernel.ServiceFinder.GetService<UserService>().GetUserById(item.UserId)?.DisplayName ?? "",
                    ID = item.ID,
                    Item = item.Item,
                    Month = item.Month,
                    OperateFile = item.OperateFile,
                    OperateType = item.OperateType,
                    PlanId = item.PlanId,
                    PlanTitle = string.IsNullOrEmpty(item.PlanId) ? "" : Kernel.ServiceFinder.GetService<OperationService>().SingleOperationPlan(item.PlanId)?.PlanTitle ?? "",
                    PreCostHour = item.PreCostHour,
                    ProjectId = item.ProjectId,
                    ProjectName = string.IsNullOrEmpty(item.ProjectId) ? "" : Kernel.ServiceFinder.GetService<ProjectService>().SingleWorkProject(item.ProjectId)?.Name ?? "",
                    Status = item.Status,
                    SubmitTime = item.SubmitTime,
                    UpdateTime = item.UpdateTime,
                    UserId = item.UserId,
                    WorkFileIds = item.WorkFileIds,
                    Year = item.Year,
                });
            }

            return AjaxResult.Success(vm);
        }

        /// <summary>
        /// Returns the current user's logs for one month across one or more projects, shaped for a
        /// calendar grid.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult GetMonthOperationLogList(string projectId, int year, int month)
        {
            // projectId is a comma-separated list, so "p1,p2" queries both projects together.
            var pids = projectId.Split(',', StringSplitOptions.None);
            // For month 12 the range runs from 1 December to one millisecond before 1 January of
            // the next year. An invalid year or month makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            var begin = new DateTime(year, month, 1);
            var end = begin.AddMonths(1).AddMilliseconds(-1);
            // The query is fixed to CurOnline.UserId, so callers cannot ask for another user's
            // month. The literal 1 is passed to the service as given.
            var odata = Kernel.ServiceFinder.GetService<OperationService>().GetMonthOperationLogList(pids, CurOnline.UserId, 1, begin, end);
            var rst = new List<object>();
            foreach (var item in odata)
            {
                // Each entry is trimmed to the fields a day cell needs. Day comes from Begin, so a
                // log spanning midnight appears on its start day.
                rst.Add(new
                {
                    item.ProjectId,
                    item.Item,
                    item.CostHour,
                    item.ID,
                    item.Month,
                    item.Year,
                    Day = item.Begin.Day,
                });
            }

            return AjaxResult.Success(rst);
        }

        /// <summary>
        /// Fetches one log as a DTO with the user's display name, plan title and project name.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult OperateGet(string id = "")
        {
            if (string.IsNullOrEmpty(id))
            {
                return AjaxResult.Error("缺少参数", 500);
            }

            // When the lookup returns null, a new OperationLog takes its place. The DTO is then
            // built from its default values.
            var model = Kernel.ServiceFinder.GetService<OperationService>().SingleOperationLog(id) ?? new OperationLog();

            if (model == null)
            {
                return AjaxResult.Error("记录不存在或已被删除", 500);
            }
            // Unlike OperateList, this path looks up PlanTitle and ProjectName even when the
            // stored id is empty. A lookup that finds nothing still yields an empty string through
            // the null checks.
            return AjaxResult.Success(new OperationLogDto()
            {
                OperateContent = model.OperateContent,
                AddTime = model.AddTime,
                Title = model.Title,
                Begin = model.Begin,
                End = model.End,
                CostHour = model.CostHour,
                DisplayName = Kernel.ServiceFinder.GetService<UserService>().GetUserById(model.UserId)?.DisplayName ?? "",
                ID = model.ID,
                Item = model.Item,
                Month = model.Month,
                OperateFile = model.OperateFile,
                OperateType = model.OperateType,
                PlanId = model.PlanId,
                PlanTitle = Kernel.ServiceFinder.GetService<OperationService>().SingleOperationPlan(model.PlanId)?.PlanTitle ?? "",
                PreCostHour = model.PreCostHour,
                ProjectId = model.ProjectId,
                ProjectName = Kernel.ServiceFinder.GetService<ProjectService>().SingleWorkProject(model.ProjectId)?.Name ?? "",
                Status = model.Status,
                SubmitTime = model.SubmitTime,
                UpdateTime = model.UpdateTime,
                UserId = model.UserId,
                WorkFileIds = model.WorkFileIds,
                Year = model.Year,
            });
        }

        /// <summary>
        /// Deletes one or more logs given as a comma-separated id list. The all-or-nothing status
        /// check comes first, as in OperatePlanDel.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult OperateDel(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return AjaxResult.Error("参数错误", 500);
            }

            var idArr = id.Split(',', StringSplitOptions.None);
            // A submitted log anywhere in the list refuses the whole delete before any is removed;
            // an id no longer there is passed over.
            if (idArr.Any(item => Kernel.ServiceFinder.GetService<OperationService>().SingleOperationLog(item)?.Status == 2))
            {
                return AjaxResult.Error("已提交,无法删除", 500);
            }
            // One service call per id. The empty entries kept by the split are passed to
            // DeleteOperationLog as well.
            foreach (var item in idArr)
            {
                Kernel.ServiceFinder.GetService<OperationService>().DeleteOperationLog(item);
            }

            return AjaxResult.Success();
        }

        /// <summary>
        /// Changes a log's status. Logs already at status 2 are refused, and the error names the
        /// time they were submitted.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult OperateStatus(string id, int status)
        {
            if (string.IsNullOrEmpty(id))
            {
                return AjaxResult.Error("缺少id", 500);
            }

            var sourceModel = Kernel.ServiceFinder.GetService<OperationService>().SingleOperationLog(id);
            if (sourceModel == null)
            {
                return AjaxResult.Error("记录不存在", 500);
            }

            if (sourceModel.Status == 2)
            {
                // SubmitTime.Value is read without a null check, so a status-2 log with no
                // SubmitTime throws here instead of returning the message.
                return AjaxResult.Error("已录已在[" + sourceModel.SubmitTime.Value.ToString("yyyy-MM-dd HH:mm:ss") + "]提交", 500);
            }

            // As in OperatePlanStatus, the model produced by RenderInputBaseModel(null, true) is
            // handed to the service with the id and the new status.
            var model = RenderInputBaseModel(null, true);

            return AjaxResult.ByDto(Kernel.ServiceFinder.GetService<OperationService>().ChangeOperationLogStatus(id, status, model));
        }

        /// <summary>
        /// Creates or updates a single log. OperateType must be positive and CostHour may not be
        /// negative.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult OperateSave(OperationLog model)
        {
            if (model.OperateType <= 0)
            {
                return AjaxResult.Error("请输入工作类型", 500);
            }

            // Zero hours pass this check; only values below zero are refused.
            if (model.CostHour < 0)
            {
                return AjaxResult.Error("请输入工时，不可以为负值", 500);
            }

            // Updates are refused once the stored log has status 2. The client's UserId and Status
            // are kept on update, because only the create branch overwrites them.
            if (!string.IsNullOrEmpty(model.ID))
            {
                if (Kernel.ServiceFinder.GetService<OperationService>().SingleOperationLog(model.ID).Status == 2)
                {
                    return AjaxResult.Error("已提交,无法修改", 500);
                }

                RenderInputBaseModel(model, true);
                Kernel.ServiceFinder.GetService<OperationService>().UpdateOperationLog(model);
                return AjaxResult.Success("保存成功!");
            }

            // New logs belong to the session user. With no session, UserId becomes an empty string
            // rather than the request failing.
            model.UserId = Context.Session?.UserId ?? "";
            model.Status = 1;
            RenderInputBaseModel(model, true);
            return AjaxResult.ByDto(Kernel.ServiceFinder.GetService<OperationService>().AddOperationLog(model));
        }

        /// <summary>
        /// Upserts the current user's daily hours from a grid. Each entry names a project by
        /// item.id, a category by item.item, a day by year, month and day, and actual and estimated
        /// hours.
        /// </summary>
        [SELBETROAuthorize(BaseUserType.User, BaseUserType.Admin, BaseUserType.SupperAdmin)]
        public AjaxResult BatchSaveOperationLogs(List<BatchSaveOperationLogSubmitDto> dtos)
        {
            // An empty list is refused. A null list would throw on Count.
            if (dtos.Count <= 0)
            {
                return AjaxResult.Error("没有需要更新的内容", 500);
            }

            // Every project is checked before anything is written, so one unknown project id
            // rejects the whole batch with no partial save.
            foreach (var item in dtos)
            {
                if (Kernel.ServiceFinder.GetService<ProjectService>().Single(item.id) == null)
                {
                    return AjaxResult.Error("工对应的项目信息不存在", 500);
                }
            }

            foreach (var item in dtos)
            {
                // The project is looked up again in the write loop. The null check protects
                // against a project removed between the two passes.
                var project = Kernel.ServiceFinder.GetService<ProjectService>().Single(item.id);
                if (project != null)
                {
                    // Finds the current user's existing log for this project, category and day.
                    // The empty string and 1 are the remaining lookup arguments, passed as given.
                    var model = Kernel.ServiceFinder.GetService<OperationService>().SingleOperationLogByUserIdAndDate(CurOnline.UserId, item.id, item.item, string.Empty, 1, new DateTime(item.year, item.month, item.day));
                    if (model == null)
                    {
                        // A new log gets a fixed 08:30–17:30 span on that day, type 1, and status
                        // 2 with SubmitTime now. Grid entries are therefore stored already
                        // submitted. An impossible date, such as day 31 of a 30-day month, throws.
                        model = new OperationLog()
                        {
                            Begin = new DateTime(item.year, item.month, item.day, 8, 30, 00),
                            End = new DateTime(item.year, item.month, item.day, 17, 30, 00),
                            Item = item.item,
                            CostHour = item.hour,
                            OperateType = 1,
                            PreCostHour = item.prehour,
                            Status = 2,
                            ProjectId = project.ID,
                            SubmitTime = DateTime.Now,
                            UserId = CurOnline.UserId,
                            Year = item.year,
                            Month = item.month
                        };
                        RenderInputBaseModel(model, true);
                        Kernel.ServiceFinder.GetService<OperationService>().AddOperationLog(model);
                    }
                    else
                    {
                        // An existing log only has its actual and estimated hours replaced.
                        // UpdateOperationLogEntire then writes the whole entity, whatever its
                        // current status.
                        model.CostHour = item.hour;
                        model.PreCostHour = item.prehour;
                        RenderInputBaseModel(model, true);
                        Kernel.ServiceFinder.GetService<OperationService>().UpdateOperationLogEntire(model);
                    }
                }
            }

            return AjaxResult.Success("保存成功!");
        }

        /// <summary>
        /// 外部工时系统提交
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public AjaxResult OperateSubmit(OperationLogSubmitDto dto)
        {
            // Carries no SELBETROAuthorize attribute. Access depends only on dto.AccessToken
            // matching SysInfo.SysAuth.Token, checked before any other validation.
            if (dto.AccessToken != SysInfo.SysAuth.Token)
            {
                return AjaxResult.Error("口令不正确", 500);
            }

            if (dto.OperateType <= 0)
            {
                return AjaxResult.Error("请输入工作类型", 500);
            }

            if (string.IsNullOrEmpty(dto.Title))
            {
                return AjaxResult.Error("请输入标题", 500);
            }

            if (string.IsNullOrEmpty(dto.OperateContent))
            {
                return AjaxResult.Error("请输入工作小结", 500);
            }

            // dto.UserId is resolved with GetUserByKey, and the stored log uses the found user's
            // ID, not the raw value.
            var user = Kernel.ServiceFinder.GetService<UserService>().GetUserByKey(dto.UserId) ?? null;
            if (user == null)
            {
                return AjaxResult.Error("工时用户不存在", 500);
            }

            // dto.ProjectId holds a project code, resolved with GetSingleByCode. The stored
            // ProjectId is the found project's ID.
            var project = Kernel.ServiceFinder.GetService<ProjectService>().GetSingleByCode(dto.ProjectId) ?? null;
            if (project == null)
            {
                return AjaxResult.Error("工时项目代码对应的项目信息不存在", 500);
            }

            // A non-empty dto.ID updates that log, unless it is already status 2. As elsewhere,
            // the stored record's status is read directly.
            if (!string.IsNullOrEmpty(dto.ID))
            {
                if (Kernel.ServiceFinder.GetService<OperationService>().SingleOperationLog(dto.ID).Status == 2)
                {
                    return AjaxResult.Error("已提交,无法修改", 500);
                }

                // The update replaces the record with a fully rebuilt entity. It is marked status
                // 2 with SubmitTime now, and Year and Month are taken from dto.Begin.
                var model2 = new OperationLog()
                {
                    ID = dto.ID,
                    Title = dto.Title,
                    Begin = dto.Begin,
                    End = dto.End,
                    CostHour = dto.CostHour,
                    OperateContent = dto.OperateContent,
                    OperateFile = dto.OperateFile,
                    Item = dto.Item,
                    OperateType = dto.OperateType,
                    PreCostHour = dto.PreCostHour,
                    Status = 2,
                    PlanId = dto.PlanId,
                    ProjectId = project.ID,
                    SubmitTime = DateTime.Now,
                    UserId = user.ID,
                    WorkFileIds = dto.WorkFileIds,
                    Year = dto.Begin.Year,
                    Month = dto.Begin.Month,
                };
                RenderInputBaseModel(model2, true);
                Kernel.ServiceFinder.GetService<OperationService>().UpdateOperationLog(model2);
                return AjaxResult.Success("保存成功!");
            }

            // A new log from this endpoint is stored at status 2 immediately, unlike OperateSave,
            // which creates at status 1.
            var model = new OperationLog()
            {
                Title = dto.Title,
                Begin = dto.Begin,
                End = dto.End,
                CostHour = dto.CostHour,
                OperateContent = dto.OperateContent,
                OperateFile = dto.OperateFile,
                Item = dto.Item,
                OperateType = dto.OperateType,
                PreCostHour = dto.PreCostHour,
                Status = 2,
                PlanId = dto.PlanId,
                ProjectId = project.ID,
                SubmitTime = DateTime.Now,
                UserId = user.ID,
                WorkFileIds = dto.WorkFileIds,
                Year = dto.Begin.Year,
                Month = dto.Begin.Month,
            };
            RenderInputBaseModel(model, true);
            return AjaxResult.ByDto(Kernel.ServiceFinder.GetService<OperationService>().AddOperationLog(model));
        }

        /// <summary>
        /// 从他方工时平台同步当前用户的工时
        /// </summary>
        /// <param name="thirdurl"></param>
        /// <param name="tqp"></param>
        /// <returns></returns>
        public async Task<AjaxResult> SyncWorkHour(string thirdurl, TaskQueryParameter tqp)
        {
            // Posts a form to thirdurl asking for tasks in the last seven days, then upserts them.
            // Each task becomes a log, creating any missing project or user first.
            var rstString = string.Empty;
            var rsturl = thirdurl;
            try
            {
                // The date range ends today and starts seven days earlier, both formatted as
                // yyyy-MM-dd. The other three fields come from tqp unchanged.
                var formContent = new Dictionary<string, string>()
                {
                    { "productName", tqp.productName },
                    { "projectName", tqp.projectName },
                    { "username", tqp.username },
                    { "beginDate", DateTime.Now.Date.AddDays(-7).ToString("yyyy-MM-dd") },
                    { "endDate", DateTime.Now.Date.ToString("yyyy-MM-dd") },
                };
                // create a new HttpClientHandler instance
                var handler = new HttpClientHandler();

                // disable handling of compression
                handler.AutomaticDecompression = System.Net.DecompressionMethods.None;

                // The handler created above is not passed to this HttpClient, so its decompression
                // setting does not apply to this request.
                using var client = new HttpClient();
                {
                    var content = new FormUrlEncodedContent(formContent);
                    HttpContent httpContent = content;

                    // An empty response body returns the "no response" error. Any exception from
                    // the request itself reaches the outer catch, which logs the message.
                    rstString = await client.PostAsync(rsturl, httpContent).Result.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(rstString))
                    {
                        //转换为对象
                        {
                            try
                            {
                                // The body must deserialize as AjaxResult<List<TaskInfoModel>>. A
                                // parse failure, or a null Data list hit in the loop, lands in the
                                // inner catch and returns a generic error.
                                var result = JsonHelper.ToObject<AjaxResult<List<TaskInfoModel>>>(rstString);
                                if (result != null)
                                {
                                    foreach (var item in result.Data)
                                    {
                                        // Projects are matched by name. An unknown name creates a
                                        // WorkProject with status 2, marked as added by
                                        // "JobAgent", and later tasks with the same name reuse it.
                                        var project = Kernel.ServiceFinder.GetService<ProjectService>().SingleWorkProjectByName(item.Project);
                                        if (project == null)
                                        {
                                            project = new WorkProject()
                                            {
                                                Name = item.Project,
                                                Status = 2,
                                                AddId = "JobAgent",
                                                AddName = "JobAgent",
                                                AddTime = DateTime.Now,
                                            };
                                            Kernel.ServiceFinder.GetService<ProjectService>().AddProject(project);
                                        }

                                        // Users are matched by nickname. An unknown member gets a
                                        // new user with random GUID login name and password and
                                        // status 2. The value 10000 is passed to AddUser as given.
                                        var user = Kernel.ServiceFinder.GetService<UserService>().GetUserByNickName(item.Member);
                                        if (user == null)
                                        {
                                            user = new DrabeNex.DccService.Framework.Core.DBAccess.Entities.Sys_User()
                                            {
                                                DisplayName = item.Member,
                                                LoginName = Guid.NewGuid().ToString("N"),
                                                Password = Guid.NewGuid().ToString("N"),
                                                Status = 2,
                                                AddId = "JobAgent",
                                                AddName = "JobAgent",
                                                AddTime = DateTime.Now,
                                            };
                                            Kernel.ServiceFinder.GetService<UserService>().AddUser(user, 10000);
                                        }

                                        // The match key is project, type 1, title, user and Begin.
                                        // A task whose title or start time changed on the other
                                        // platform creates a second log instead of updating the
                                        // first.
                                        var model2 = Kernel.ServiceFinder.GetService<OperationService>().SingleOperationLog(project.ID, 1, item.Title, user.ID, item.Begin);
                                        if (model2 == null)
                                        {
                                            // The initializer sets status 2 and a SubmitTime, but
                                            // the next line resets the status to 1. The SubmitTime
                                            // stays.
                                            model2 = new OperationLog()
                                            {
                                                Title = item.Title,
                                                Begin = item.Begin,
                                                End = item.End,
                                                CostHour = item.WorkHours,
                                                OperateContent = item.Desc,
                                                OperateFile = new List<string>(),
                                                Item = item.Product,
                                                OperateType = 1,
                                                PreCostHour = item.EstimateHours,
                                                Status = 2,
                                                PlanId = "",
                                                ProjectId = project.ID,
                                                SubmitTime = DateTime.Now,
                                                UserId = user.ID,
                                                WorkFileIds = new List<string>(),
                                                Year = item.Begin.Year,
                                                Month = item.Begin.Month,
                                            };
                                            // Audit fields are set here by hand rather than
                                            // through RenderInputBaseModel.
                                            model2.Status = 1;
                                            model2.AddId = "JobAgent";
                                            model2.AddName = "JobAgent";
                                            model2.AddTime = DateTime.Now;
                                            Kernel.ServiceFinder.GetService<OperationService>().AddOperationLog(model2);
                                        }
                                        else
                                        {
                                            // On re-sync only hours and description are replaced,
                                            // whatever the log's status. Title, dates and project
                                            // stay as first stored.
                                            model2.CostHour = item.WorkHours;
                                            model2.PreCostHour = item.EstimateHours;
                                            model2.OperateContent = item.Desc;
                                            model2.UpdateId = "JobAgent";
                                            model2.UpdateName = "JobAgent";
                                            model2.UpdateTime = DateTime.Now;
                                            Kernel.ServiceFinder.GetService<OperationService>().UpdateOperationLogEntire(model2);
                                        }
                                    }
                                    // Success is returned only after every task in Data has been
                                    // processed. An exception partway through keeps the earlier
                                    // writes.
                                    return AjaxResult.Success("导入成功");
                                }
                                else
                                {
                                    return AjaxResult.Error("他方工时平台响应结果异常,null", 500);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The exception detail is dropped here. Only failures outside this
                                // inner block reach the logging catch below.
                                return AjaxResult.Error("他方工时平台响应结果异常", 500);
                            }
                        }
                    }
                    else
                    {
                        return AjaxResult.Error("他方工时平台缺少响应结果", 500);
                    }

                }
            }
            catch (Exception ex)
            {
                // The log line includes only the exception message.
                LogHelper.WriteInfoLine("工时同步失败:" + ex.Message, "");
                return AjaxResult.Error("工时同步失败", 500);
            }
        }

        /// <summary>
        /// For each work project whose status is 1 or 2, totals the actual and estimated hours
        /// logged between begin and end. It then builds three bar charts: by person, by project
        /// item and by operation type.
        /// </summary>
        public async Task<AjaxResult> ProjectChart(DateTime begin, DateTime end)
        {
            // All three data sets are loaded once. Every chart below filters them in memory by
            // project.
            var projects = Kernel.ServiceFinder.GetService<ProjectService>().ListWorkProjects(string.Empty, new int[] { 1, 2 });
            var workhours = Kernel.ServiceFinder.GetService<OperationService>().GetOperationLogList(begin, end);
            var users = Kernel.ServiceFinder.GetService<UserService>().GetAllUsers();

            var tList = new List<object>();

            foreach (var project in projects)
            {
                var barList = new List<object>();

                // Totals are sums over the range. For example, logs of 3 h and 5 h for user A and
                // 2 h for user B give totalcosthour 10.
                var arr = new
                {
                    totalcosthour = workhours.Where(w => w.ProjectId == project.ID).Sum(w => w.CostHour),
                    plancosthour = workhours.Where(w => w.ProjectId == project.ID).Sum(w => w.PreCostHour),
                };

                // Users are taken from the project's logs, so only people who logged hours in the
                // range appear.
                var urIds = workhours.Where(w => w.ProjectId == project.ID).Select(w => w.UserId).Distinct();
                List<string> ias;

                //生成图表
                //按责任人
                {
                    var ma = "人员";
                    var t = "bar";
                    var w = 20;
                    var v1 = new List<string>();
                    var v2 = new List<double>();
                    // User ids with no match in GetAllUsers are skipped. Their hours still count
                    // in the project total but get no bar. With the example above the axis is [A,
                    // B] with data [8, 2].
                    foreach (var urId in urIds)
                    {
                        var ur = users.FirstOrDefault(w => w.ID == urId);
                        if (ur != null)
                        {
                            v1.Add(ur.DisplayName);
                            var uc = workhours.Where(u => u.ProjectId == project.ID && u.UserId == ur.ID).Sum(w => w.CostHour);
                            v2.Add(uc);
                        }
                    }
                    // When no user matched, the chart shows one bar labelled "全部" holding the
                    // project total, so the axis is never empty.
                    if (v1.Count == 0)
                    {
                        v1 = new List<string>(1) { "全部" };
                        v2.Add(arr.totalcosthour);
                    }
                    var li = new
                    {
                        name = ma,
                        type = t,
                        barWidth = w,
                        label = new
                        {
                            show = true,
                            position = "top",
                            formatter = "{c}H",
                            fontSize = 12,
                        },
                        data = v2,
                    };
                    barList.Add(new
                    {
                        text = ma,
                        xAxis = v1,
                        series = new List<object>()
                        {
                            li,
                        },
                    });
                }

                //按专业
                {
                    var ma = "专业";
                    var t = "bar";
                    var w = 20;
                    // The axis comes from the keys of the "projectitems" parameter dictionary.
                    // Hours whose Item is not among those keys appear in no item bar, and every
                    // key gets a bar, zero when unused.
                    var mas = GetParameterDictionary("projectitems");
                    var d = mas.Keys.ToList();
                    ias = mas.Keys.ToList();

                    var v2 = new List<double>();
                    foreach (var item in d)
                    {
                        var uc = workhours.Where(u => u.ProjectId == project.ID && u.Item == item).Sum(w => w.CostHour);
                        v2.Add(uc);
                    }
                    var li = new
                    {
                        name = ma,
                        type = t,
                        barWidth = w,
                        label = new
                        {
                            show = true,
                            position = "top",
                            formatter = "{c}H",
                            fontSize = 12,
                        },
                        data = v2,
                    };
                    barList.Add(new
                    {
                        text = ma,
                        xAxis = ias,
                        series = new List<object>()
                        {
                            li,
                        },
                    });
                }

                //按类型
                {
                    var ma = "事项";
                    var t = "bar";
                    var w = 20;

                    // Fixed map from OperateType codes to bar labels. Logs with a type code
                    // outside these seven keys count in the project total but in no type bar.
                    var da = new Dictionary<int, string>()
                    {
                        { 1,"项目工时"},
                        { 2,"事假工时"},
                        { 3,"年休假工时"},
                        { 4,"病假工时"},
                        { 5,"培训工时"},
                        { 6,"出差工时"},
                        { 90,"文件工时"},
                    };

                    var v1 = new List<string>();
                    var v2 = new List<object>();
                    var v3 = new List<double>();
                    // Bars follow the dictionary's insertion order, and each type gets a bar even
                    // when its sum is 0.
                    foreach (var item in da.Keys)
                    {
                        var uc = workhours.Where(u => u.ProjectId == project.ID && u.OperateType == item).Sum(w => w.CostHour);
                        v1.Add(da[item]);
                        v3.Add(uc);
                    }
                    var li = new
                    {
                        name = ma,
                        type = t,
                        barWidth = w,
                        label = new
                        {
                            show = true,
                            position = "top",
                            formatter = "{c}H",
                            fontSize = 12,
                        },
                        data = v3,
                    };
                    v2.Add(li);
                    barList.Add(new
                    {
                        text = ma,
                        xAxis = v1,
                        series = v2,
                    });
                }

                // Each project entry carries its id, name, code, both totals and the three charts
                // in person, item, type order.
                tList.Add(new
                {
                    ID = project.ID,
                    Name = project.Name,
                    Code = project.Code,
                    costHours = arr.totalcosthour,
                    preHours = arr.plancosthour,
                    charts = barList,
                });
            }
            // All work above is synchronous. The result is wrapped with Task.FromResult to fit the
            // async signature.
            return await Task.FromResult(AjaxResult.Success(tList));
        }

        /// <summary>
        /// Builds the same per-project structure as ProjectChart from the same three data sets. The
        /// only difference in the shown code is that the per-person chart is titled "项目".
        /// </summary>
        public async Task<AjaxResult> PersonChart(DateTime begin, DateTime end)
        {
            var projects = Kernel.ServiceFinder.GetService<ProjectService>().ListWorkProjects(string.Empty, new int[] { 1, 2 });
            var workhours = Kernel.ServiceFinder.GetService<OperationService>().GetOperationLogList(begin, end);
            var users = Kernel.ServiceFinder.GetService<UserService>().GetAllUsers();

            var tList = new List<object>();

            foreach (var project in projects)
            {
                var barList = new List<object>();

                var arr = new
                {
                    totalcosthour = workhours.Where(w => w.ProjectId == project.ID).Sum(w => w.CostHour),
                    plancosthour = workhours.Where(w => w.ProjectId == project.ID).Sum(w => w.PreCostHour),
                };

                var urIds = workhours.Where(w => w.ProjectId == project.ID).Select(w => w.UserId).Distinct();
                List<string> ias;

                //生成图表
                //按责任人
                {
                    // This title feeds both the series name and the chart text of the per-person
                    // chart.
                    var ma = "项目";
                    var t = "bar";
                    var w = 20;
                    var v1 = new List<string>();
                    var v2 = new List<double>();
                    foreach (var urId in urIds)
                    {
                        var ur = users.FirstOrDefault(w => w.ID == urId);
                        if (ur != null)
                        {
                            v1.Add(ur.DisplayName);
                            var uc = workhours.Where(u => u.ProjectId == project.ID && u.UserId == ur.ID).Sum(w => w.CostHour);
                            v2.Add(uc);
                        }
                    }
                    // As in ProjectChart, a project with no matched users shows a single "全部" bar
                    // holding its total.
                    if (v1.Count == 0)
                    {
                        v1 = new List<string>(1) { "全部" };
                        v2.Add(arr.totalcosthour);
                    }
                    var li = new
                    {
                        name = ma,
                        type = t,
                        barWidth = w,
                        label = new
                        {
                            show = true,
                            position = "top",
                            formatter = "{c}H",
                            fontSize = 12,
                        },
                        data = v2,
                    };
                    barList.Add(new
                    {
                        text = ma,
                        xAxis = v1,
                        series = new List<object>()
                        {
                            li,
                        },
                    });
                }

                //按专业
                {
                    var ma = "专业";
                    var t = "bar";
                    var w = 20;
                    // Reads the same "projectitems" dictionary, so the item axis is the same for
                    // every project.
                    var mas = GetParameterDictionary("projectitems");
                    var d = mas.Keys.ToList();
                    ias = mas.Keys.ToList();

                    var v2 = new List<double>();
                    foreach (var item in d)
                    {
                        var uc = workhours.Where(u => u.ProjectId == project.ID && u.Item == item).Sum(w => w.CostHour);
                        v2.Add(uc);
                    }
                    var li = new
                    {
                        name = ma,
                        type = t,
                        barWidth = w,
                        label = new
                        {
                            show = true,
                            position = "top",
                            formatter = "{c}H",
                            fontSize = 12,
                        },
                        data = v2,
                    };
                    barList.Add(new
                    {
                        text = ma,
                        xAxis = ias,
                        series = new List<object>()
                        {
                            li,
                        },
                    });
                }

                //按类型
                {
                    var ma = "事项";
                    var t = "bar";
                    var w = 20;

                    var da = new Dictionary<int, string>()
                    {
                        { 1,"项目工时"},
                        { 2,"事假工时"},
                        { 3,"年休假工时"},
                        { 4,"病假工时"},
                        { 5,"培训工时"},
                        { 6,"出差工时"},
                        { 90,"文件工时"},
                    };

                    var v1 = new List<string>();
                    var v2 = new List<object>();
                    var v3 = new List<double>();
                    // Every type code in the map produces a bar, including zero sums.
                    foreach (var item in da.Keys)
                    {
                        var uc = workhours.Where(u => u.ProjectId == project.ID && u.OperateType == item).Sum(w => w.CostHour);
                        v1.Add(da[item]);
                        v3.Add(uc);
                    }
                    var li = new
                    {
                        name = ma,
                        type = t,
                        barWidth = w,
                        label = new
                        {
                            show = true,
                            position = "top",
                            formatter = "{c}H",
                            fontSize = 12,
                        },
                        data = v3,
                    };
                    v2.Add(li);
                    barList.Add(new
                    {
                        text = ma,
                        xAxis = v1,
                        series = v2,
                    });
                }

                tList.Add(new
                {
                    ID = project.ID,
                    Name = project.Name,
                    Code = project.Code,
                    costHours = arr.totalcosthour,
                    preHours = arr.plancosthour,
                    charts = barList,
                });
            }
            // The work is synchronous, wrapped in a completed task.
            return await Task.FromResult(AjaxResult.Success(tList));
        }

        /// <summary>
        /// Builds the same per-project totals and three charts as ProjectChart, with the per-person
        /// chart titled "人员".
        /// </summary>
        public async Task<AjaxResult> TypeChart(DateTime begin, DateTime end)
        {
            var projects = Kernel.ServiceFinder.GetService<ProjectService>().ListWorkProjects(string.Empty, new int[] { 1, 2 });
            var workhours = Kernel.ServiceFinder.GetService<OperationService>().GetOperationLogList(begin, end);
            var users = Kernel.ServiceFinder.GetService<UserService>().GetAllUsers();

            var tList = new List<object>();

            foreach (var project in projects)
            {
                var barList = new List<object>();

                var arr = new
                {
                    totalcosthour = workhours.Where(w => w.ProjectId == project.ID).Sum(w => w.CostHour),
                    plancosthour = workhours.Where(w => w.ProjectId == project.ID).Sum(w => w.PreCostHour),
                };

                // Person bars again come only from user ids found in this project's logs within
                // the range.
                var urIds = workhours.Where(w => w.ProjectId == project.ID).Select(w => w.UserId).Distinct();
                List<string> ias;

                //生成图表
                //按责任人
                {
                    var ma = "人员";
                    var t = "bar";
                    var w = 20;
                    var v1 = new List<string>();
                    var v2 = new List<double>();
                    foreach (var urId in urIds)
                    {
                        var ur = users.FirstOrDefault(w => w.ID == urId);
                        if (ur != null)
                        {
                            v1.Add(ur.DisplayName);
                            var uc = workhours.Where(u => u.ProjectId == project.ID && u.UserId == ur.ID).Sum(w => w.CostHour);
                            v2.Add(uc);
                        }
                    }
                    // A project with logs but no matched users falls back to one "全部" bar, so the
                    // person axis always has at least one entry.
                    if (v1.Count == 0)
                    {
                        v1 = new List<string>(1) { "全部" };
                        v2.Add(arr.totalcosthour);
                    }
                    var li = new
                    {
                        name = ma,
                        type = t,
                        barWidth = w,
                        label = new
                        {
                            show = true,
                            position = "top",
                            formatter = "{c}H",
                            fontSize = 12,
                        },
                        data = v2,
                    };
                    barList.Add(new
                    {
                        text = ma,
                        xAxis = v1,
                        series = new List<object>()
                        {
                            li,
                        },
                    });
                }

                //按专业
                {
                    var ma = "专业";
                    var t = "bar";
                    var w = 20;
                    // The item axis is rebuilt from "projectitems" for each project.
                    var mas = GetParameterDictionary("projectitems");
                    var d = mas.Keys.ToList();
                    ias = mas.Keys.ToList();

                    var v2 = new List<double>();
                    foreach (var item in d)
                    {
                        var uc = workhours.Where(u => u.ProjectId == project.ID && u.Item == item).Sum(w => w.CostHour);
                        v2.Add(uc);
                    }
                    var li = new
                    {
                        name = ma,
                        type = t,
                        barWidth = w,
                        label = new
                        {
                            show = true,
                            position = "top",
                            formatter = "{c}H",
                            fontSize = 12,
                        },
                        data = v2,
                    };
                    barList.Add(new
                    {
                        text = ma,
                        xAxis = ias,
                        series = new List<object>()
                        {
                            li,
                        },
                    });
                }

                //按类型
                {
                    var ma = "事项";
                    var t = "bar";
                    var w = 20;

                    // The same seven type codes and labels as the other two charts. Logs with
                    // other codes get no type bar.
                    var da = new Dictionary<int, string>()
                    {
                        { 1,"项目工时"},
                        { 2,"事假工时"},
                        { 3,"年休假工时"},
                        { 4,"病假工时"},
                        { 5,"培训工时"},
                        { 6,"出差工时"},
                        { 90,"文件工时"},
                    };

                    var v1 = new List<string>();
                    var v2 = new List<object>();
                    var v3 = new List<double>();
                    foreach (var item in da.Keys)
                    {
                        var uc = workhours.Where(u => u.ProjectId == project.ID && u.OperateType == item).Sum(w => w.CostHour);
                        v1.Add(da[item]);
                        v3.Add(uc);
                    }
                    var li = new
                    {
                        name = ma,
                        type = t,
                        barWidth = w,
                        label = new
                        {
                            show = true,
                            position = "top",
                            formatter = "{c}H",
                            fontSize = 12,
                        },
                        data = v3,
                    };
                    v2.Add(li);
                    barList.Add(new
                    {
                        text = ma,
                        xAxis = v1,
                        series = v2,
                    });
                }

                tList.Add(new
                {
                    ID = project.ID,
                    Name = project.Name,
                    Code = project.Code,
                    costHours = arr.totalcosthour,
                    preHours = arr.plancosthour,
                    charts = barList,
                });
            }
            // Returns the list of project entries in the order ListWorkProjects supplied them.
            return await Task.FromResult(AjaxResult.Success(tList));
        }
    }
}

/*
 * Service layer for work plans and work-hour logs, stored through OperationPlanAccess and
 * OperationLogAccess, with every call binding a fresh accessor to "kernel". Reads and sums pass
 * straight through to those accessors. Writes load the stored record, copy a fixed set of fields
 * from the incoming model, apply RenderEBUI and save. Both entity types follow the same status
 * rule: a record with status 2 cannot be deleted, and switching to status 2 stamps a time. Results
 * come back wrapped in AnyDTO with a success or failure message.
 */
using System;
using System.Collections.Generic;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using System.Linq;
using System.Diagnostics.Metrics;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess;
using System.Net.Http;

namespace DrabeNex.DccService.KernelModules.Project.Core.Services
{
    public class OperationService:BaseService
    {
        public OperationService(RedisProviderFactory cached, UnionDBFactory dbFactory):base(cached, dbFactory)
        { }

        public OperationPlan SingleOperationPlan(string id)
        {
            // Callers get the accessor's result directly, without the not-found handling that the
            // update methods do.
            return DBFactory.Bind<OperationPlanAccess>("kernel").Single(id);
        }

        public List<OperationPlan> PageOperationPlanList(PageInfo pi, string projectId, string kw, DateTime? begin, DateTime? end, int? status)
        {
            // Paging and all filters go to the accessor unchanged. Unlike the log page query, kw
            // is not trimmed here.
            return DBFactory.Bind<OperationPlanAccess>("kernel").PageEntities(pi, projectId, kw,  begin, end, status);
        }

        public List<OperationPlan> ListOperationPlan(string projectId, int? status)
        {
            return DBFactory.Bind<OperationPlanAccess>("kernel").ListOperationPlan(projectId, status);
        }

        public AnyDTO<OperationPlan> AddOperationPlan(OperationPlan model)
        {
            var dba = DBFactory.Bind<OperationPlanAccess>("kernel");
            // The model is inserted with no checks, and the same instance is returned in the
            // success result.
            dba.Insert(model);
            return AnyDTO<OperationPlan>.Success("新增成功", model);
        }

        public AnyDTO<OperationPlan> UpdateOperationPlan(OperationPlan model)
        {
            var dba = DBFactory.Bind<OperationPlanAccess>("kernel");
            // Only the fields copied below change. Status, PublishTime and anything else on the
            // stored plan are kept, so a status change has to go through
            // ChangeOperationPlanStatus. RenderEBUI then runs on the stored record before it is
            // saved.
            var dbmodel = dba.Single(model.ID);
            if (dbmodel != null)
            {
                dbmodel.PlanContent = model.PlanContent;
                dbmodel.TotalHours = model.TotalHours;
                dbmodel.PlanTitle = model.PlanTitle;
                dbmodel.Begin = model.Begin;
                dbmodel.End = model.End;
                dbmodel.ProjectId = model.ProjectId;
                dbmodel.PlanFiles = model.PlanFiles;

                this.RenderEBUI(dbmodel, model);
                dba.Update(dbmodel);
                return AnyDTO<OperationPlan>.Success("更新成功", dbmodel);
            }

            return AnyDTO<OperationPlan>.Error("记录不存在，或者已被删除", "");
        }

        public AnyDTO<OperationPlan> DeleteOperationPlan(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                return OutError<OperationPlan>("未找到必要参数");
            var dba = DBFactory.Bind<OperationPlanAccess>("kernel");
            var dbmodel = dba.Single(id);
            // A missing record and a record with status 2 both fall through to the same error
            // message, so the caller cannot tell them apart. A record with any other status is
            // deleted.
            if (dbmodel != null && dbmodel.Status != 2)
            {
                dba.Delete(dbmodel);
                return OutSuccess<OperationPlan>("删除成功",dbmodel);
            }

            return OutError<OperationPlan>("活动状态的不允许删除");
        }

        public AnyDTO<OperationPlan> ChangeOperationPlanStatus(string id,int status,EntityBase model)
        {
            var dba = DBFactory.Bind<OperationPlanAccess>("kernel");
            var dbmodel = dba.Single(id);
            if (dbmodel != null)
            {
                // Only status 2 sets PublishTime, using local server time. Moving to any other
                // status leaves an earlier PublishTime in place, and the status value itself is
                // not range-checked.
                if (status == 2)
                    dbmodel.PublishTime = DateTime.Now;
                dbmodel.Status = status;
                this.RenderEBUI(dbmodel, model);
                dba.Update(dbmodel);
                return OutSuccess<OperationPlan>("更新成功", dbmodel);
            }

            return OutError<OperationPlan>("记录不存在，或者已被删除");
        }

        public OperationLog SingleOperationLog(string id)
        {
            return DBFactory.Bind<OperationLogAccess>("kernel").Single(id);
        }

        public OperationLog SingleOperationLog(string projectId, int operateType, string title, string userId, DateTime begin)
        {
            return DBFactory.Bind<OperationLogAccess>("kernel").SingleOperationLog(projectId, operateType, title, userId, begin);
        }

        public OperationLog SingleOperationLogByUserIdAndDate(string userId, string projectId, string item, string planId, int operateType, DateTime date)
        {
            return DBFactory.Bind<OperationLogAccess>("kernel").SingleOperationLogByUserIdAndDate(userId, projectId, item, planId, operateType, date);
        }

        public List<OperationLog> PageOperationLogList(PageInfo pi, string projectId, string planId, DateTime? begin, DateTime? end, string kw,int? type, string userid, int? status)
        {
            // The keyword is trimmed only when it contains visible characters; null or
            // whitespace-only values reach the accessor unchanged.
            if (!string.IsNullOrWhiteSpace(kw))
            {
                kw = kw.Trim();
            }
            
            return DBFactory.Bind<OperationLogAccess>("kernel").PageEntities(pi, projectId, planId, begin, end, kw, type, userid, status);
        }

        /// <summary>
        /// 月度考核差额统计专用
        /// </summary>
        /// <param name="projectIds"></param>
        /// <param name="userId"></param>
        /// <param name="operatetype"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<OperationLog> GetMonthOperationLogList(string[] projectIds,string userId, int operatetype, DateTime begin, DateTime end)
        {
            return DBFactory.Bind<OperationLogAccess>("kernel").GetMonthOperationLogList(projectIds,  userId, operatetype, begin, end);
        }

        /// <summary>
        /// 工时统计报告生成专用
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public List<OperationLog> GetOperationLogList(DateTime begin, DateTime end)
        {
            return DBFactory.Bind<OperationLogAccess>("kernel").GetOperationLogList(begin, end);
        }

        public double SumOperateHourByPlanId(string planId)
        {
            return DBFactory.Bind<OperationLogAccess>("kernel").SumOperateHourByPlanId(planId);
        }

        public AnyDTO<OperationLog> AddOperationLog(OperationLog model)
        {
            var dba = DBFactory.Bind<OperationLogAccess>("kernel");
            // No duplicate check happens here. An existing entry for the same user, project, item,
            // plan, type and date can be looked up first with SingleOperationLogByUserIdAndDate.
            dba.Insert(model);
            return AnyDTO<OperationLog>.Success("新增成功", model);
        }

        public AnyDTO<OperationLog> UpdateOperationLogEntire(OperationLog model)
        {
            var dba = DBFactory.Bind<OperationLogAccess>("kernel");
            
            // Saves the model as given without loading the stored record first, so every field,
            // including Status and SubmitTime, is overwritten by what the caller sends.
            dba.Update(model);
            return AnyDTO<OperationLog>.Success("更新成功", model);
        }

        public AnyDTO<OperationLog> UpdateOperationLog(OperationLog model)
        {
            var dba = DBFactory.Bind<OperationLogAccess>("kernel");
            // Copies the period, project, item, content, file and hour fields onto the stored log.
            // Status and SubmitTime stay as stored, so status changes belong to
            // ChangeOperationLogStatus.
            var dbmodel = dba.Single(model.ID);
            if (dbmodel != null)
            {
                dbmodel.Title = model.Title;
                dbmodel.Year = model.Year;
                dbmodel.Month = model.Month;
                dbmodel.WorkFileIds = model.WorkFileIds;
                dbmodel.Begin = model.Begin;
                dbmodel.End = model.End;
                dbmodel.ProjectId = model.ProjectId;
                dbmodel.Item = model.Item;
                dbmodel.OperateType = model.OperateType;
                dbmodel.OperateFile = model.OperateFile;
                dbmodel.OperateContent = model.OperateContent;
                // CostHour and PreCostHour are both overwritten, so a caller that sends only one
                // of them also replaces the other with whatever the incoming model holds.
                dbmodel.CostHour = model.CostHour;
                dbmodel.PreCostHour = model.PreCostHour;

                RenderEBUI(dbmodel, model);
                dba.Update(dbmodel);
                return AnyDTO<OperationLog>.Success("更新成功", dbmodel);
            }

            return AnyDTO<OperationLog>.Error("记录不存在，或者已被删除", "");
        }

        public AnyDTO<OperationLog> DeleteOperationLog(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                return OutError<OperationLog>("未找到必要参数");
            var dba = DBFactory.Bind<OperationLogAccess>("kernel");
            var dbmodel = dba.Single(id);
            // Same rule as for plans: a log with status 2 is kept and reported with the same
            // message as a missing id.
            if (dbmodel != null&& dbmodel.Status != 2)
            {
                dba.Delete(dbmodel);
                return OutSuccess<OperationLog>("删除成功",dbmodel);
            }

            return OutError<OperationLog>("活动状态的不允许删除");
        }

        public AnyDTO<OperationLog> ChangeOperationLogStatus(string id, int status, EntityBase model)
        {
            var dba = DBFactory.Bind<OperationLogAccess>("kernel");
            var dbmodel = dba.Single(id);
            if (dbmodel != null)
            {
                // Status 2 stamps SubmitTime with local time, just as plans stamp PublishTime. Any
                // other value only changes Status.
                if(status == 2)
                    dbmodel.SubmitTime = DateTime.Now;
                dbmodel.Status = status;
                RenderEBUI(dbmodel, model);
                dba.Update(dbmodel);
                return OutSuccess<OperationLog>("更新成功", dbmodel);
            }
            return OutError<OperationLog>("记录不存在，或者已被删除");
        }

        public double SumOperationCostHourTotal(  string projectId, string item, DateTime begin, DateTime end, string userId = "", int? type = null)
        {
            // The optional userId and type values are passed on as they are, so how they filter is
            // decided by the accessor.
            return DBFactory.Bind<OperationLogAccess>("kernel").SumOperationCostHourTotal(projectId, item, begin, end, userId, type);
        }

        public double SumOperationPreCostHourTotal(string projectId, DateTime begin, DateTime end, string userId = "")
        {
            // Works the same way as SumOperationCostHourTotal, but takes no item or type filter.
            return DBFactory.Bind<OperationLogAccess>("kernel").SumOperationPreCostHourTotal(projectId, begin, end, userId);
        }
    }

}

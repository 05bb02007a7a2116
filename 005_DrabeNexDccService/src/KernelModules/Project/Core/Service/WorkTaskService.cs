/*
 * Service layer for workflow task instances and the hook rules attached to them. Each method opens
 * a fresh access object on the kernel database context from DBFactory and hands the work to it,
 * wrapping results in AnyDTO where a status message is returned. Paging and filtering are left to
 * the access classes, which receive the PageInfo and filter values unchanged.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.Service
{
    /// <summary>
    /// 工作流清单管理
    /// </summary>
    public class WorkTaskService : BaseService
    {
        /// <summary>
        /// Both factories are only forwarded to BaseService; the methods here use just the
        /// DBFactory it exposes.
        /// </summary>
        public WorkTaskService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        /// <summary>
        /// 新增工作流实例
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO<WorkTask> AddWorkTask(WorkTask model)
        {
            // The result carries the same model instance that was passed to Insert.
            WorkTaskAccess taskAccess = new(DBFactory.KernelFactory.Value.Context);
            taskAccess.Insert(model, false);
            return AnyDTO<WorkTask>.Success("新增成功", model);
        }

        /// <summary>
        /// 获取工作流实例列表
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public List<WorkTask> PageWorkTasks(PageInfo pi, DateTime? startTime, DateTime? endTime, string userName, string userid = "")
        {
            WorkTaskAccess taskAccess = new(DBFactory.KernelFactory.Value.Context);
            // All filters, including the optional userid, pass straight through to the access
            // class, which builds and returns the page.
            return taskAccess.PageWorkTasks(pi, startTime, endTime, userName, userid);
        }



        /// <summary>
        /// 单个工作项勾子
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WorkTaskRule SingleWorkTaskRule(string id)
        {
            WorkTaskRuleAccess taskAccess = new(DBFactory.KernelFactory.Value.Context);
            // The access layer's result for the id is returned as is, and a miss is not turned
            // into an error, unlike UpdateWorkTaskRule.
            return taskAccess.Single(id);
        }

        /// <summary>
        /// 单个工作项勾子
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public WorkTaskRule SingleWorkTaskRuleByName(string name)
        {
            WorkTaskRuleAccess taskAccess = new(DBFactory.KernelFactory.Value.Context);
            return taskAccess.SingleWorkTaskRuleByName(name);
        }

        /// <summary>
        /// 新增工作流实例勾子
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO InsertWorkTaskRule(WorkTaskRule model)
        {
            WorkTaskRuleAccess taskAccess = new(DBFactory.KernelFactory.Value.Context);
            taskAccess.Insert(model, false);
            return AnyDTO.Success("新增成功");
        }

        /// <summary>
        /// 修改工作流实例勾子
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public AnyDTO UpdateWorkTaskRule(WorkTaskRule model)
        {
            WorkTaskRuleAccess taskAccess = new(DBFactory.KernelFactory.Value.Context);

            // The stored rule is loaded first, so an update for an unknown or deleted ID is
            // rejected instead of writing a new record. Fields are then copied onto the loaded
            // entity rather than saving the incoming model directly.
            WorkTaskRule rule = taskAccess.Single(model.ID);
            if (rule == null) return AnyDTO.Error("记录不存在，或者已被删除");
            rule.Name = model.Name;
            rule.Title = model.Title;
            rule.Point = model.Point;
            rule.Remark = model.Remark;
            rule.Status = model.Status;
            rule.NeedDeel = model.NeedDeel;
            rule.NeedView = model.NeedView;
            rule.ViewValidTerm = model.ViewValidTerm;
            rule.DeelValidTerm = model.DeelValidTerm;
            rule.DeelUrl = model.DeelUrl;

            // CopyTo runs after the ten explicit assignments and targets the same loaded rule, so
            // whatever it writes wins before Update saves the rule.
            model.CopyTo(rule, false);

            taskAccess.Update(rule, false);
            return AnyDTO.Success("更新成功");
        }

        /// <summary>
        /// 获取工作项勾子列表
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="workItemId"></param>
        /// <param name="name"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public List<WorkTaskRule> PageWorkTaskRules(PageInfo pi, string workItemId, string name, int? status)
        {
            WorkTaskRuleAccess taskAccess = new(DBFactory.KernelFactory.Value.Context);
            // status is nullable so a caller can leave it out. It reaches the access class
            // unchanged, along with workItemId and name.
            return taskAccess.PageWorkTaskRules(pi, workItemId, name, status);
        }
    }
}

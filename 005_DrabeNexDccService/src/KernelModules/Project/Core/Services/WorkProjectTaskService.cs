/*
 * Exposes CRUD, paging, status and audit operations for project work tasks, each method opening
 * its own WorkProjectTaskAccess on the kernel database context and handing filters or entities
 * straight to it. Writes add rules on top of the access layer. A blank Group is filled from the
 * parent task's Name on add and update. Updates copy only a fixed set of fields. Deletion is
 * refused while any listed task exists with a Status other than 1. Status and audit changes pass
 * the stored entity and the caller's EntityBase to RenderEBUI before saving.
 */
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;

namespace DrabeNex.DccService.KernelModules.Project.Core.Services
{
    public class WorkProjectTaskService : BaseService
    {

        public WorkProjectTaskService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory) { }

        /// <summary>
        /// Returns whatever the access layer's Single gives for the id, with no checks here.
        /// </summary>
        public WorkProject_Task SingleWorkProjectTask(string id)
        {
            var sqlClient = new WorkProjectTaskAccess(DBFactory.KernelFactory.Value.Context);
            return sqlClient.Single(id);
        }

        /// <summary>
        /// Every filter is passed through unchanged; status defaults to null, so the caller can
        /// leave it out.
        /// </summary>
        public List<WorkProject_Task> PageWorkProjectTaskList(PageInfo pi, int? year, int? week, DateTime? date, string name, string userId, string projectId, string milepostId, int? status = null)
        {
            var sqlClient = new WorkProjectTaskAccess(DBFactory.KernelFactory.Value.Context);
            return sqlClient.PageList(pi, year, week, date, name, userId, projectId, milepostId,status);
        }

        public List<WorkProject_Task> ListWorkProjectTasks(int? year, int? week, DateTime? begin, DateTime? end, string projectId, string groupId, int? status = null)
        {
            var sqlClient = new WorkProjectTaskAccess(DBFactory.KernelFactory.Value.Context);
            return sqlClient.ListWorkProjectTasks(year, week, begin, end, projectId, groupId, status);
        }

        /// <summary>
        /// A null or empty id array returns an empty list without opening a database access object.
        /// </summary>
        public List<WorkProject_Task> ListWorkProjectTasks(string[] ids)
        {
            if (ids == null || ids.Length == 0)
            {
                return new List<WorkProject_Task>();
            }
            var sqlClient = new WorkProjectTaskAccess(DBFactory.KernelFactory.Value.Context);
            return sqlClient.ListWorkProjectTasks(ids);
        }

        /// <summary>
        /// When Group is blank but ParentId is set, the parent task's Name becomes the Group.
        /// Example: parent named "Design" gives Group "Design". If the parent isn't found, Group
        /// stays blank and the insert still happens.
        /// </summary>
        public AnyDTO<WorkProject_Task> AddWorkProjectTask(WorkProject_Task model)
        {
            var sqlClient = new WorkProjectTaskAccess(DBFactory.KernelFactory.Value.Context);
            if (string.IsNullOrWhiteSpace(model.Group) && !string.IsNullOrWhiteSpace(model.ParentId))
            {
                var pTask = sqlClient.Single(model.ParentId);
                if (pTask != null)
                {
                    model.Group = pTask.Name;
                }
            }
            sqlClient.Insert(model, false);
            return AnyDTO<WorkProject_Task>.Success("新增成功", model);
        }

        /// <summary>
        /// Loads the stored record and copies only the fields listed below from the model. Status,
        /// AuditStatus and the other unlisted fields keep their stored values.
        /// </summary>
        public AnyDTO<WorkProject_Task> UpdateWorkProjectTask(WorkProject_Task model)
        {
            var sqlClient = new WorkProjectTaskAccess(DBFactory.KernelFactory.Value.Context);
            var entity = sqlClient.Single(model.ID);
            if (entity != null)
            {
                entity.Name = model.Name;
                entity.BeginTime = model.BeginTime;
                entity.EndTime = model.EndTime;
                entity.UserId = model.UserId;
                entity.ProjectID = model.ProjectID;
                entity.Priority = model.Priority;
                entity.Progress = model.Progress;
                entity.ParentId = model.ParentId;
                entity.Links = model.Links;
                entity.Description = model.Description;
                // A non-blank Group from the caller wins. Otherwise the parent's Name is used, and
                // if there is no parent the stored Group is kept.
                if (!string.IsNullOrWhiteSpace(model.Group))
                {
                    entity.Group = model.Group;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(model.ParentId))
                    {
                        var pTask = sqlClient.Single(model.ParentId);
                        if (pTask != null)
                        {
                            entity.Group = pTask.Name;
                        }
                    }
                }

                // RenderEBUI gets the stored entity and the incoming model before the save, so the
                // entity written is the one it has touched.
                RenderEBUI(entity, model);
                sqlClient.Update(entity, false);
                return AnyDTO<WorkProject_Task>.Success("更新成功", entity);
            }
            return AnyDTO<WorkProject_Task>.Error("记录不存在，或者已被删除", "");
        }

        /// <summary>
        /// Every id is checked before anything is deleted, so one found task whose Status isn't 1
        /// blocks the whole batch. Ids with no record pass the check and still go to
        /// MultipleDelete.
        /// </summary>
        public AnyDTO DeleteWorkProjectTask(string[] ids)
        {
            if (ids == null || !ids.Any())
            {
                return OutError("未找到必要参数");
            }
            var sqlClient = new WorkProjectTaskAccess(DBFactory.KernelFactory.Value.Context);
            foreach (var id in ids)
            {
                var task = sqlClient.Single(id);
                if (task != null && task.Status != 1)
                {
                    return OutError("活动状态的不允许删除");
                }
            }
            sqlClient.MultipleDelete(ids, false);

            return OutSuccess("删除成功");
        }

        /// <summary>
        /// Ids with no record are skipped silently, and the call still reports success. Each found
        /// record is saved with its own Update call.
        /// </summary>
        public AnyDTO ChangeWorkProjectTaskStatus(string[] ids, int status, EntityBase model)
        {
            if (ids == null || !ids.Any())
            {
                return OutError("未找到必要参数");
            }
            var sqlClient = new WorkProjectTaskAccess(DBFactory.KernelFactory.Value.Context);
            foreach (var id in ids)
            {
                var entity = sqlClient.Single(id);
                if (entity == null)
                {
                    continue;
                }
                entity.Status = status;
                RenderEBUI(entity, model);
                sqlClient.Update(entity, false);
            }
            return OutSuccess("更新成功");
        }

        /// <summary>
        /// AuditTime is stamped from DateTime.Now, the server's local time, and not from any value
        /// in the model.
        /// </summary>
        public AnyDTO<WorkProject_Task> ChangeWorkProjectTaskAuditStatus(string id, int status,string remark, EntityBase model)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return OutError<WorkProject_Task>("记录不存在，或者已被删除");
            }
            var sqlClient = new WorkProjectTaskAccess(DBFactory.KernelFactory.Value.Context);
            var entity = sqlClient.Single(id);
            if (entity != null)
            {
                entity.AuditStatus = status;
                entity.AuditTime = DateTime.Now;
                entity.AuditRemark = remark;
                RenderEBUI(entity, model);
                sqlClient.Update(entity, false);
                return OutSuccess("更新成功",entity);
            }
            return OutError<WorkProject_Task>("记录不存在，或者已被删除");
        }
    }
}

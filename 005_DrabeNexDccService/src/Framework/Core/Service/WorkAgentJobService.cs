/*
 * Manages stored agent job records. Every method opens a new WorkAgentJobInfoAccess on the kernel
 * context from DBFactory and hands the work to it, so no state is kept between calls. Writes that
 * change an existing job first read it by id, copy the wanted values onto that stored copy, and
 * pass it with the caller's model through RenderEBUI before saving, so fields that are not copied
 * keep their stored values. Writes return their outcome wrapped in AnyDTO with a message, while
 * the lookups return entities or lists directly.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.RedisLite;
namespace DrabeNex.DccService.Framework.Core.Service
{
    public class WorkAgentJobService : BaseService
    {
        public WorkAgentJobService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        public AnyDTO DeleteWorkAgentJob(string id)
        {
            var access = new WorkAgentJobInfoAccess(DBFactory.KernelFactory.Value.Context);
          
            access.Delete(id);
            return AnyDTO.Success("删除成功");
        }

        /// <summary>
        /// Only Status is taken from the arguments, and model is used just for RenderEBUI. An
        /// unknown id yields an error result rather than an insert.
        /// </summary>
        public AnyDTO ChangeStatus(string id, int status, EntityBase model)
        {
            var access = new WorkAgentJobInfoAccess(DBFactory.KernelFactory.Value.Context);
            var first = access.Single(id);
            if (first != null)
            {
                first.Status = status;
                // Runs before Update so that whatever RenderEBUI sets on first is saved in the
                // same write.
                RenderEBUI(first, model);
                access.Update(first);
                return AnyDTO.Success("状态更新成功");
            }
            return AnyDTO.Error("记录不存在，或者已被删除");
        }

        public WorkAgentJobInfo SingleWorkAgentJobInfo(string id)
        {
            var access = new WorkAgentJobInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }

        /// <summary>
        /// Stores model as given and returns that same instance in the success result.
        /// </summary>
        public AnyDTO<WorkAgentJobInfo> AddWorkAgentJobInfo(WorkAgentJobInfo model)
        {
            var access = new WorkAgentJobInfoAccess(DBFactory.KernelFactory.Value.Context);
            access.Insert(model);
            return AnyDTO<WorkAgentJobInfo>.Success("新增成功", model);
        }

        public AnyDTO<WorkAgentJobInfo> UpdateWorkAgentJobInfo(WorkAgentJobInfo model)
        {
            var access = new WorkAgentJobInfoAccess(DBFactory.KernelFactory.Value.Context);
            // The record is found by model.ID. ID and any field not copied below keep their stored
            // values.
            var first = access.Single(model.ID);
            if (first != null)
            {
                first.Token = model.Token;
                first.Group = model.Group;
                first.Name = model.Name;
                first.Status = model.Status;
                first.Parameters = model.Parameters;
                first.Url = model.Url;
                first.Cron = model.Cron;
                first.Status = model.Status;
                first.JobActionType = model.JobActionType;
                RenderEBUI(first, model);
                access.Update(first);
                return AnyDTO<WorkAgentJobInfo>.Success("更新成功",first);
            }
            return AnyDTO<WorkAgentJobInfo>.Error("记录不存在，或者已被删除");
        }

        /// <summary>
        /// Passes paging, keyword and the status set straight to the access layer, which decides
        /// how they filter.
        /// </summary>
        public List<WorkAgentJobInfo> PageWorkAgentJobInfos(PageInfo pi, string kw,int[] status)
        {
            var access = new WorkAgentJobInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.PageEntities(pi,kw,status);
        }

        public List<WorkAgentJobInfo> GetWorkAgentJobInfos(string kw, int[] status)
        {
            var access = new WorkAgentJobInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetEntities(kw, status);
        }
    }

  
}

/*
 * Builds filter specifications over file approval flows and passes them to the inherited GetAll or
 * Count, so every query here runs through BaseAccess. Open flows have Status 1. CurrentStep 2 is
 * paired with the Checkers field and step 3 with Auditors, and these pairings are how the to-do
 * lists and counts find a user's pending work. Lists come back newest UpdateTime first.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectFileFlowAccess : BaseAccess<WorkProject_FileFlow>
    {
        public WorkProjectFileFlowAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// fileID is a comma-separated list, so "a,b" matches flows for either file, and a null
        /// fileID throws when Split is called. A null status leaves status unfiltered.
        /// </summary>
        public List<WorkProject_FileFlow> GetAllByFileID(string fileID, int? status)
        {
            string[] fileIDArray = fileID.Split(',').ToArray();
            ISpecification<WorkProject_FileFlow> spec = Specification<WorkProject_FileFlow>.Create(p => fileIDArray.Contains(p.FileID));
            if (status != null)
            {
                spec = spec.And(Specification<WorkProject_FileFlow>.Create(p => p.Status == status));
            }
            return GetAll(spec, o => o.UpdateTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取用户审批中的业务数据
        /// </summary>
        /// <returns></returns>
        public List<WorkProject_FileFlow> GetUserHandle(string userID, int type)
        {
            var spec = Specification<WorkProject_FileFlow>.Create(p => p.Status == 1);
            // Type 1 selects flows waiting at step 2 where the user is among Checkers, and type 2
            // selects flows at step 3 where the user is among Auditors. Any other value accepts
            // either case through an Or, which is then joined to the open-status filter.
            if (type == 1)
                spec = spec.And(Specification<WorkProject_FileFlow>.Create(p => p.CurrentStep == 2 && (p.Checkers != null && p.Checkers.Contains(userID))));
            else if (type == 2)
                spec = spec.And(Specification<WorkProject_FileFlow>.Create(p => p.CurrentStep == 3 && (p.Auditors != null && p.Auditors.Contains(userID))));
            else
            {
                ISpecification<WorkProject_FileFlow> specitem1 = null;
                specitem1 = Specification<WorkProject_FileFlow>.Create(p => p.CurrentStep == 2 && (p.Checkers != null && p.Checkers.Contains(userID)));
                specitem1 = specitem1.Or(Specification<WorkProject_FileFlow>.Create(p => p.CurrentStep == 3 && (p.Auditors != null && p.Auditors.Contains(userID))));
                spec = spec.And(specitem1);
            }

            return GetAll(spec, o => o.UpdateTime, SortOrder.Descending);
        }

        public List<WorkProject_FileFlow> GetUserSubmit(string userID)
        {
            // Lists the user's own open flows by AddId, at whatever step they stand.
            var spec = Specification<WorkProject_FileFlow>.Create(p => p.Status == 1 && userID == p.AddId);
            return GetAll(spec, o => o.UpdateTime, SortOrder.Descending);
        }

        /// <summary>
        /// 计算用户校对中待办的数量
        /// </summary>
        /// <returns></returns>
        public int GetUserCheckCount(string userID)
        {
            // Unlike GetUserHandle, the counts leave out flows with IsBack equal to 1, so the list
            // for type 1 can hold more rows than this count.
            var spec = Specification<WorkProject_FileFlow>.Create(p => p.Status == 1 && p.CurrentStep == 2 && p.IsBack != 1 && (p.Checkers != null && p.Checkers.Contains(userID)));
            return this.Count(spec);
        }

        /// <summary>
        /// 计算用户审核中待办的数量
        /// </summary>
        /// <returns></returns>
        public int GetUserAuditCount(string userID)
        {
            var spec = Specification<WorkProject_FileFlow>.Create(p => p.Status == 1 && p.CurrentStep == 3 && p.IsBack != 1 && (p.Auditors != null && p.Auditors.Contains(userID)));
            return this.Count(spec);
        }

    }
}

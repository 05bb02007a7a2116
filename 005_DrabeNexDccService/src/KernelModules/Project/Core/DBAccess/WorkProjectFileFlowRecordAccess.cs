/*
 * Reads the per-step records of a file approval flow, keyed by FlowID and Step, for one step, one
 * flow or many flows, with lists sorted oldest AddTime first.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectFileFlowRecordAccess : BaseAccess<WorkProject_FileFlowRecord>
    {
        public WorkProjectFileFlowRecordAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// Matches on both FlowID and Step and leaves the choice of result to the inherited Single.
        /// </summary>
        public WorkProject_FileFlowRecord GetSingle(string flowID, int step)
        {
            var spec = Specification<WorkProject_FileFlowRecord>.Create(p => flowID == p.FlowID && step == p.Step);
            return Single(spec);
        }

        public List<WorkProject_FileFlowRecord> GetFlowRecords(string flowID)
        {
            var spec = Specification<WorkProject_FileFlowRecord>.Create(p => flowID == p.FlowID);
            return GetAll(spec, o => o.AddTime, SortOrder.Ascending);
        }

        /// <summary>
        /// Array overload for batch reads. Records of all the given flows come back in one
        /// AddTime-ascending list, so records of different flows are interleaved by time rather
        /// than grouped by FlowID.
        /// </summary>
        public List<WorkProject_FileFlowRecord> GetFlowRecords(string[] flowIDs)
        {
            var spec = Specification<WorkProject_FileFlowRecord>.Create(p => flowIDs.Contains(p.FlowID));
            return GetAll(spec, o => o.AddTime, SortOrder.Ascending);
        }
    }
}

/*
 * Queries the version history of project files, either listing versions sorted oldest AddTime
 * first or fetching one version by its BigVersion and Version pair.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectFileVersionLogAccess : BaseAccess<WorkProject_FileVersionLog>
    {
        public WorkProjectFileVersionLogAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// 文档所有版本列表
        /// </summary>
        /// <param name="fileID"></param>
        /// <returns></returns>
        public List<WorkProject_FileVersionLog> GetAll(string fileID)
        {
            // Starting from an always-true spec lets the file filter be added with And. A null or
            // blank fileID therefore returns the version logs of every file.
            var spec = Specification<WorkProject_FileVersionLog>.Create(p => true);
            if (!string.IsNullOrWhiteSpace(fileID))
            {
                spec = spec.And(Specification<WorkProject_FileVersionLog>.Create(p => p.FileID == fileID));
            }
            return GetAll(spec, t => t.AddTime, SortOrder.Ascending);
        }

        /// <summary>
        /// FileID and both numbers must all match, so asking for BigVersion 2 and Version 3 does
        /// not return an entry with 2 and 1.
        /// </summary>
        public WorkProject_FileVersionLog GetSingle(string fileID, int bigVersion, int version)
        {
            var spec = Specification<WorkProject_FileVersionLog>.Create(p => p.FileID == fileID && p.BigVersion == bigVersion && p.Version == version);
            return Single(spec);
        }
    }
}

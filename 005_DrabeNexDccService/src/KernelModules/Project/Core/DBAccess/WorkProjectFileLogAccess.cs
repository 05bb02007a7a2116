/*
 * Fetches change log entries of project files, either for a set of file IDs or for one file
 * optionally narrowed to named modules, always sorted oldest AddTime first.
 */
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite;
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectFileLogAccess : BaseAccess<WorkProject_FileLog>
    {
        public WorkProjectFileLogAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        public List<WorkProject_FileLog> GetAllByFileIds(string[] ids)
        {
            ISpecification<WorkProject_FileLog> spec = Specification<WorkProject_FileLog>.Create(m => ids.Contains(m.FileID));

            return GetAll(spec, t => t.AddTime, SortOrder.Ascending);

        }

        /// <summary>
        /// A null or empty modules array means no module filter, so all log entries of the file are
        /// returned. With two module names, a row is kept if its ModuleName matches either one.
        /// </summary>
        public List<WorkProject_FileLog> GetAllByFileId(string id, string[] modules)
        {

            ISpecification<WorkProject_FileLog> spec = Specification<WorkProject_FileLog>.Create(m => id == m.FileID);

            if (modules != null && modules.Length > 0)
            {
                spec = spec.And(Specification<WorkProject_FileLog>.Create(m => modules.Contains(m.ModuleName)));
            }
            return GetAll(spec, t => t.AddTime, SortOrder.Ascending);

        }
    }
}

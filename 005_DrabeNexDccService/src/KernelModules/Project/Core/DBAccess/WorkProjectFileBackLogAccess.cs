/*
 * Reads file backlog entries whose status is in a given set, oldest first, by building a status
 * predicate and handing it with an AddTime sort to the base class.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectFileBackLogAccess : BaseAccess<WorkProject_FileBackLog>
    {
        public WorkProjectFileBackLogAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        public List<WorkProject_FileBackLog> GetAll(params int[] status)
        {
            // Membership is tested with Contains, so an empty status array matches no entries.
            ISpecification<WorkProject_FileBackLog> searchSpec = Specification<WorkProject_FileBackLog>.Create(p => status.Contains(p.Status));
            // Ascending AddTime puts the earliest-added entries first.
            return GetAll(searchSpec, t => t.AddTime, SortOrder.Ascending);
        }
    }
}

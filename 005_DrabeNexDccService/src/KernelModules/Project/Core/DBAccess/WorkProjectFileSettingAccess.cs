/*
 * Supplies the file settings record from the settings rows.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkProjectFileSettingAccess : BaseAccess<WorkProject_FileSetting>
    {
        public WorkProjectFileSettingAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// Matches every row and passes a newest-first AddTime order to Single, so when several
        /// setting rows exist, that order decides which one comes back.
        /// </summary>
        public WorkProject_FileSetting Single()
        {
            var spec = Specification<WorkProject_FileSetting>.Create(p => true);
            return Single(spec, o => o.AddTime, SortOrder.Descending);
        }
    }
}

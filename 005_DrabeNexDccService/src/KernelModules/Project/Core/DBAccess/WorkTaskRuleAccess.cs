/*
 * Runs queries on WorkTaskRule records through the shared BaseAccess base class. One method looks
 * up a single rule by exact name. The other builds a filter from optional criteria and returns one
 * page of matches, newest first.
 */
using MongoDB.Driver;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public class WorkTaskRuleAccess : Framework.Connector.DBLite.BaseAccess<Entities.WorkTaskRule>
    {
        public WorkTaskRuleAccess(Framework.Connector.DBLite.Adapters.IDBContextAdapter dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Matches Name by equality, so a partial or differently spelled name does not match.
        /// </summary>
        public Entities.WorkTaskRule SingleWorkTaskRuleByName(
         string name)
        {

            var filter = Framework.Connector.DBLite.Specifications.Specification<Entities.WorkTaskRule>.Create(p => p.Name == name);

            return Single(filter);
        }


        public List<Entities.WorkTaskRule> PageWorkTaskRules(
      PageInfo pi,
      string workItemId, string name,
      int? status
      )
        {
            // Starts from an always-true filter so each given criterion can be And-ed on. With no
            // criteria every rule matches.
            var filter =
              Framework.Connector.DBLite.Specifications.Specification<Entities.WorkTaskRule>.Create(p => true);

            if (!string.IsNullOrEmpty(workItemId))
            {
                filter = filter.And(Framework.Connector.DBLite.Specifications.Specification<Entities.WorkTaskRule>.Create(p => p.WorkItemId == workItemId));
            }
            if (!string.IsNullOrEmpty(name))
            {
                // Substring match. For example, name "abc" with a null or empty workItemId and a
                // null status keeps only rules whose Name contains "abc".
                filter = filter.And(Framework.Connector.DBLite.Specifications.Specification<Entities.WorkTaskRule>.Create(p => p.Name.Contains(name)));
            }
            if (status.HasValue)
            {
                // Status is applied only when it has a value; a status of 0 is still a real
                // filter.
                filter = filter.And(Framework.Connector.DBLite.Specifications.Specification<Entities.WorkTaskRule>.Create(p => p.Status == status.Value));
            }



            // Sorts by AddTime in descending order, so the most recently added rules come first on
            // each page.
            return GetPage(pi, filter,
              order => order.AddTime, SortOrder.Descending, "");
        }


    }


}

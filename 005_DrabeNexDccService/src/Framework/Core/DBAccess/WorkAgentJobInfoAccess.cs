/*
 * Queries stored WorkAgentJobInfo records through the inherited BaseAccess helpers, and its own
 * work is only building filters. SingleByName matches one exact name and passes that filter to
 * Single. PageEntities and GetEntities build the same optional keyword and status filter, then
 * differ only in the final call: PageEntities calls GetPage with pi, and GetEntities calls GetAll.
 * Every query passes AddTime with SortOrder.Descending as its ordering.
 */
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using System.Linq;
using System.Linq.Expressions;
using System;
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public sealed class WorkAgentJobInfoAccess : BaseAccess<Entities.WorkAgentJobInfo>
    {
        /// <summary>
        /// Holds no state of its own and hands the adapter straight to BaseAccess.
        /// </summary>
        public WorkAgentJobInfoAccess(IDBContextAdapter dbContext) : base(dbContext)
        { }
        public Entities.WorkAgentJobInfo SingleByName(string name)
        {
            // Compares Name by exact equality with no trimming or case folding. Nothing in this
            // class keeps Name unique, so when names repeat, the record returned depends on Single
            // with AddTime descending.
            var where = Connector.DBLite.Specifications.Specification<Entities.WorkAgentJobInfo>.Create(p => p.Name == name);
            return this.Single(where, o => o.AddTime, Connector.DBLite.SortOrder.Descending);
        }
        public List<Entities.WorkAgentJobInfo> PageEntities(PageInfo pi, string kw, int[] status)
        {
            // Starts from an always-true specification so the optional clauses can be chained with
            // And. With no keyword and no status, every record matches.
            var where = Connector.DBLite.Specifications.Specification<Entities.WorkAgentJobInfo>.Create(p => true);
            if (!string.IsNullOrEmpty(kw))
            {
                where = where.And(Connector.DBLite.Specifications.Specification<Entities.WorkAgentJobInfo>.Create(p => p.Name.Contains(kw)));
            }
            // A null or empty status array adds no clause, and a whitespace-only kw is not empty,
            // so it still filters. For example, kw "sync" with status {1,3} keeps records whose
            // Name contains "sync" and whose Status is 1 or 3.
            if(status!=null && status.Length > 0)
                where = where.And(Connector.DBLite.Specifications.Specification<Entities.WorkAgentJobInfo>.Create(p => status.Contains(p.Status)));
            return this.GetPage(pi, where, o => o.AddTime, Connector.DBLite.SortOrder.Descending);
        }
        public List<Entities.WorkAgentJobInfo> GetEntities(string kw, int[] status)
        {
            var where = Connector.DBLite.Specifications.Specification<Entities.WorkAgentJobInfo>.Create(p => true);
            if (!string.IsNullOrEmpty(kw))
            {
                where = where.And(Connector.DBLite.Specifications.Specification<Entities.WorkAgentJobInfo>.Create(p => p.Name.Contains(kw)));
            }
            // Builds exactly the same filter as PageEntities.
            if (status != null && status.Length > 0)
                where = where.And(Connector.DBLite.Specifications.Specification<Entities.WorkAgentJobInfo>.Create(p => status.Contains(p.Status)));
            return this.GetAll(where, o => o.AddTime, Connector.DBLite.SortOrder.Descending);
        }
    }
}

/*
 * Looks up stored AI provider connection settings in two ways: one entry by exact code, or a
 * filtered page of entries, newest first. Each query is a Specification that the inherited Single
 * or GetPage runs through the adapter given to the constructor.
 */
using MongoDB.Entities;
using DrabeNex.DccService.Framework.AI.AIProvider.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;

namespace DrabeNex.DccService.Framework.AI.AIProvider.DBAccess
{
    public class DBConfigAccess(IDBContextAdapter dbContext) : BaseAccess<DBConfig>(dbContext)
    {
        public DBConfig? SingleByCode(string code)
        {            
            var specification = Specification<DBConfig>.Create(p => p.Code == code);
            return this.Single(specification);
        }

        public List<DBConfig> PageDBConfigList(PageInfo pi, string? kw, int[] status)
        {
            // Records deleted by the list page (IsDel 2) are left out; the optional keyword and
            // status conditions are joined with And; with neither, every other record is paged.
            var specification = Specification<DBConfig>.Create(p => p.IsDel != 2);
            if (!string.IsNullOrEmpty(kw))
            {
                specification = specification.And(Specification<DBConfig>.Create(p => p.Name.Contains(kw)));
            }
            // A null or empty status array adds no status filter; for example kw "chat" with
            // status [1, 2] keeps records whose Name contains "chat" and whose Status is 1 or 2.
            if (status != null && status.Length > 0)
            {
                specification = specification.And(Specification<DBConfig>.Create(p => status.Contains(p.Status)));
            }
            return GetPage(pi, specification, o => o.AddTime, SortOrder.Descending);
        }
    }
}

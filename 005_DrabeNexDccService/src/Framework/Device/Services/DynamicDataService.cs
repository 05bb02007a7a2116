/*
 * Returns one page of rows from any table named by the caller, using the kernel database context
 * that the base service supplies.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Core.Service;


namespace DrabeNex.DccService.Framework.Device.Services
{
    public class DynamicDataService : BaseService
    {
        public DynamicDataService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {

        }

        public List<object> GetPagedList(string tableName, PageInfo pi)
        {
            // The empty filter document matches every row, and {AddTime:-1} sorts newest first, so
            // the order depends on the named table having an AddTime field.
            var records = base.DBFactory.KernelFactory.Value.Context.Query(pi, tableName, "{}", "{AddTime:-1}");
            return records;
        }
    }
}

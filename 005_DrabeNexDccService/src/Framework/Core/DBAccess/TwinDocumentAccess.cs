/*
 * Lists the documents attached to one twin by filtering Twin_Document records on TwinId and
 * ordering them by AddTime, newest first.
 */
using System.Collections.Generic;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class TwinDocumentAccess : BaseAccess<Twin_Document>
    {
        public TwinDocumentAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// 通过twinid获取此对象列表
        /// </summary>
        /// <param name="twinId"></param>
        /// <returns></returns>
        public List<Twin_Document> GetListByTwinId(string twinId)
        {
            var condition = Specification<Twin_Document>.Create(n => n.TwinId == twinId);

            // All of the twin's documents come back in one list with no paging, so the list grows
            // with the number of documents attached.
            return GetAll(condition, n => n.AddTime, SortOrder.Descending);
        }
    }
}

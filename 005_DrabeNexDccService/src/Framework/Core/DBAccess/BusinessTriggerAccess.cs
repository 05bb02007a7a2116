/*
 * Looks up business triggers by code and pages them with optional keyword and status filters. Both
 * methods build a Specification<BusinessTrigger> and pass it to the inherited Single or GetPage.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class BusinessTriggerAccess : BaseAccess<BusinessTrigger>
    {
        public BusinessTriggerAccess(IDBContextAdapter dbContext) : base(dbContext) { }

        public BusinessTrigger SingleBusinessTriggerByCode(string code)
        {
            var spec = Specification<BusinessTrigger>.Create(p =>
                      p.Code == code
                      );

            return Single(spec);
        }

        public List<BusinessTrigger> PageEntities(PageInfo pi, string keywords, short? status)
        {
            // Starts from an always-true spec so each optional filter can be ANDed on; with no
            // keywords and no status, every trigger is paged. For example, keywords "ab" and
            // status 1 keep triggers whose Code or Name contains "ab" and whose Status is 1,
            // newest AddTime first.
            var spec = Specification<BusinessTrigger>.Create(p => true);
            if (!string.IsNullOrEmpty(keywords))
            {
                spec = spec.And(Specification<BusinessTrigger>.Create(p =>
                      p.Code.Contains(keywords) || p.Name.Contains(keywords)
                      ));
            }

            if (status.HasValue)
            {
                spec = spec.And(Specification<BusinessTrigger>.Create(p => p.Status == status));
            }

            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
        }
    }
}

/*
 * Finds a twin by its character id and character type, returning the most recently added match.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using System;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class TwinAccess : BaseAccess<Twin>
    {
        public TwinAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }


        public Twin SingleBytTwinId(string twinCharactorId, string twinCharactorType)
        {
            // Both id and type must match exactly. If several twins share them, ordering by
            // AddTime descending makes Single return the newest.
            var condition = Specification<Twin>.Create(n => n.TwinCharactorId == twinCharactorId && n.TwinCharactorType == twinCharactorType);
            return Single(condition, n => n.AddTime, SortOrder.Descending);
        }


    }
}

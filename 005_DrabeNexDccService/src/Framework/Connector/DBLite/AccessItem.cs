/*
 * Carries one entity queued by BaseAccess for a deferred write: Action 0 means insert and any
 * other value is treated as update when Flush runs, and CreateTime records when it was queued.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;

namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    public class AccessItem<T> where T : class, IAggregateRoot, new()
    {
        /// <summary>
        /// 0：insert;1:update
        /// </summary>
        public int Action
        {
            get;
            set;
        }
        public DateTime CreateTime
        {
            get;
            set;
        }
        /// <summary>
        /// Gets and sets the Entity
        /// </summary>
        public T Entity
        {
            get;
            set;
        }
    }
}

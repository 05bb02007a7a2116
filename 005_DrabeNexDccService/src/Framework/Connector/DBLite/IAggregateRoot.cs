/*
 * Entity contracts for the data layer. Every aggregate root has a string ID and a Valid check that
 * reports a message through its out parameter, and counter roots add a string Key and an int
 * Index.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System;

namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    /// <summary>
    /// aggregate root marker, also serves as a PK index if applicable to the 3rd party ORM
    /// </summary>
    public interface IAggregateRoot
    {
        string ID { get; set; }

        bool Valid(out string message);
    }

    public interface ICounterRoot : IAggregateRoot
    {
        string Key { get; set; }

        int Index { get; set; }
    }
}

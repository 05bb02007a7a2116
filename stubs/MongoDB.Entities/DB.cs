// Stand-in for MongoDB.Entities (not served): a database handle opened with the MongoDB driver's
// client settings, and the attribute that names an entity's collection. Only what the service calls.
using MongoDB.Driver;

namespace MongoDB.Entities
{
    public class DB
    {
        private readonly IMongoDatabase _database;

        private DB(IMongoDatabase database)
        {
            _database = database;
        }

        public static Task<DB> InitAsync(string database, MongoClientSettings settings)
        {
            return Task.FromResult(new DB(new MongoClient(settings).GetDatabase(database)));
        }

        public IMongoDatabase Database()
        {
            return _database;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CollectionAttribute : Attribute
    {
        public CollectionAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

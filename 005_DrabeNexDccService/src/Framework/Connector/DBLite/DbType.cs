/*
 * Database kinds numbered from MongoDB = 1, so LiteDB is 2 and Dameng is 5.
 */
namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    public enum DbType
    {
        MongoDB = 1,
        LiteDB,
        SQLite,
        PostgreSQL,
        Dameng
    }
}

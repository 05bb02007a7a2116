/*
 * Provider contract: it is configured from a DBConfiguration, exposes an IDBContextAdapter as
 * Context, and offers begin, commit, rollback and dispose.
 */
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Cfg;

namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    public interface IDbProviderFactory
    {
        IDBContextAdapter Context { get; }

        void Configurate(DBConfiguration config);

        void BeginTransaction();

        void Commit();

        void Dispose();

        void Rollback();
    }
}

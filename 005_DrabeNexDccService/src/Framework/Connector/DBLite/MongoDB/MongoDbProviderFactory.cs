/*
 * Opens one process-wide MongoDB.Entities connection the first time any factory instance runs
 * Configurate, then serves a lazily built context adapter over it, and forwards transaction calls
 * to that adapter. The connection state is static and shared by all instances, so once connected,
 * later configurations are stored but never used to connect. Configurate must run before Context
 * is read, because the adapter wraps the static DB instance.
 */
using MongoDB.Driver;
using MongoDB.Entities;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Cfg;
using System;
using System.Linq;
namespace DrabeNex.DccService.Framework.Connector.DBLite.MongoDB;

public class MongoDbProviderFactory : IDisposable, IDbProviderFactory
{
    private MongoContextAdapter _adapter;
    private DBConfiguration _config;
    /// <summary>
    /// Set only after a connection succeeds, so if initialization throws, the next Configurate call
    /// tries again.
    /// </summary>
    private static bool _initialized = false;
    private static DB _dbInstance = null;
    private static readonly object _lock = new();

    public MongoDbProviderFactory()
    {}

    public void Configurate(DBConfiguration config)
    {
        _config = config;
        EnsureInitialized();
    }

    private void EnsureInitialized()
    {
        if (_initialized) 
            return;

        lock (_lock)
        {
            // Checked again under the lock because another thread may have finished initializing
            // while this one waited.
            if (_initialized) 
                return;

            MongoClientSettings settings;

            if (!string.IsNullOrEmpty(_config.Username) && !string.IsNullOrEmpty(_config.Password))
            {
                // Escaped so characters such as '@' or ':' in credentials cannot break the
                // connection URI.
                var username = Uri.EscapeDataString(_config.Username);
                var password = Uri.EscapeDataString(_config.Password);

                // A comma means a host list such as "h1:27017,h2:27017", whose entries carry their
                // own ports, so Port is not used here.
                if (_config.Server.Contains(','))
                {
                    settings = MongoClientSettings.FromConnectionString(
                        $"mongodb://{username}:{password}@{_config.Server}?authSource=admin&replicaSet=rs0"
                    );
                }
                else
                {
                    settings = MongoClientSettings.FromConnectionString(
                        $"mongodb://{username}:{password}@{_config.Server}:{_config.Port}/admin"
                    );
                }
            }
            else
            {
                // Without both credentials, a single unauthenticated host at Server and Port is
                // used.
                settings = new MongoClientSettings
                {
                    Server = new MongoServerAddress(_config.Server, _config.Port)
                };
            }

            _dbInstance = DB.InitAsync(_config.DatabaseName, settings).GetAwaiter().GetResult();
            _initialized = true;
        }
    }

    public IDBContextAdapter Context
    {
        get
        {
            // Built once per factory instance and reused by the transaction methods below.
            _adapter ??= new MongoContextAdapter(_dbInstance);
            return _adapter;
        }
    }

    public void BeginTransaction()
    {
        Context.BeginTransaction();
    }
    public void Commit()
    {
        Context.Commit();
    }
    public void Rollback()
    {
        Context.Rollback();
    }

    public void Dispose()
    {
        // Only instance fields are cleared; the static connection stays in place.
        _adapter = null;
        _config = null;
    }
}

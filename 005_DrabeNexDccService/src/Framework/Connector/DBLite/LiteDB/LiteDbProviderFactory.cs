/*
 * Opens one LiteDB file for the whole process the first time Context is read and wraps it in an
 * adapter for this instance. The file path comes from the configuration's raw string, so
 * Configurate must run before Context is first read. The transaction calls go through Context and
 * so open the database if it isn't open yet.
 */
using System;
using System.IO;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Cfg;

namespace DrabeNex.DccService.Framework.Connector.DBLite.LiteDB
{
    public class LiteDbProviderFactory : IDisposable, IDbProviderFactory
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// This field is static, so every instance shares one database, and only the configuration
        /// of the first instance to open it chooses the file.
        /// </summary>
        private static global::LiteDB.LiteDatabase _session;
        private LiteContextAdapter _adapter;
        private DBConfiguration _config;

        public LiteDbProviderFactory() { }

        public void Configurate(DBConfiguration config)
        {
            _config = config;
        }

        public IDBContextAdapter Context
        {
            get
            {
                if (_adapter != null) return _adapter;
                // Double-checked locking: the second check covers another thread that finished
                // while this one waited.
                lock (_lock)
                {
                    if (_adapter != null) return _adapter;
                    if (_session == null)
                    {
                        var filePath = _config.RawConnectionString;
                        // A relative name is placed under Data/LocalServer in the base directory,
                        // and the folder is created if needed; for example, "cache.db" becomes
                        // BaseDirectory/Data/LocalServer/cache.db.
                        if (!Path.IsPathFullyQualified(filePath))
                        {
                            filePath = Path.Combine(AppContext.BaseDirectory, "Data", "LocalServer", filePath);
                            var dir = Path.GetDirectoryName(filePath);
                            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                                Directory.CreateDirectory(dir);
                        }
                        _session = new global::LiteDB.LiteDatabase(filePath);
                    }
                    _adapter = new LiteContextAdapter(_session);
                }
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

        /// <summary>
        /// Only this instance's references are dropped; the shared database is not closed here.
        /// </summary>
        public void Dispose()
        {
            _adapter = null;
            _config = null;
        }
    }
}

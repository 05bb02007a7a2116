/*
 * Keeps named database configurations in one case-insensitive pool, shared through the static
 * Current instance. Entries come from a JSON file read from disk or fetched over HTTP, or are
 * added in code. A name that is already present is never replaced, so the first registration wins.
 * GetConfig looks a name up, loads the default file when the pool is empty, and otherwise falls
 * back to any entry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;


namespace DrabeNex.DccService.Framework.Connector.DBLite.Cfg
{
    public class DBConfigManager
    {
        /// <summary>
        /// Process-wide instance; the public constructor still allows separate pools.
        /// </summary>
        public static readonly DBConfigManager Current = new DBConfigManager();
        /// <summary>
        /// Keys compare without regard to case, so "Kernel" and "kernel" are the same entry, and
        /// keys are also stored lowercased.
        /// </summary>
        private readonly ConcurrentDictionary<string, DBConfiguration> _configPool = new ConcurrentDictionary<string, DBConfiguration>(StringComparer.OrdinalIgnoreCase);
        private string _defaultCfgFilename = "db.config.json";

        public DBConfigManager() { }

        public string DefaultCfgFilename { get => _defaultCfgFilename; set => _defaultCfgFilename = value; }

        /// <summary>
        /// An empty argument means the default file in the application's base directory.
        /// </summary>
        public void Configurate(string cfgFilePath = "")
        {
            var filePath = string.IsNullOrWhiteSpace(cfgFilePath)
                ? Path.Combine(AppContext.BaseDirectory, _defaultCfgFilename)
                : cfgFilePath;

            // The read is skipped only for an empty path once the pool has entries; an explicit
            // path is always read, but names already present keep their old entries.
            if (_configPool.Count > 0 && cfgFilePath == string.Empty)
                return;

            string dataSourceContent;
            // Any path that starts with "http" is fetched by blocking on the async download, and a
            // failed request throws.
            if (filePath.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                dataSourceContent = DownloadAsync(filePath).GetAwaiter().GetResult();
            else if (File.Exists(filePath))
                dataSourceContent = File.ReadAllText(filePath, System.Text.Encoding.UTF8);
            else
                throw new FileNotFoundException($"未找到数据库配置文件: {filePath}");

            ParseJson(dataSourceContent);
        }

        public void Configurate(string name, DbType dbType, string connectionString)
        {
            // Returns silently when the name exists, so a later call can't change an existing
            // entry.
            if (_configPool.ContainsKey(name)) return;
            var conf = new DBConfiguration(name);
            conf.Configure(name, dbType.ToString(), connectionString);
            _configPool.TryAdd(name.ToLowerInvariant(), conf);
        }

        /// <summary>
        /// Always registers a MongoDB entry; for example, server "db1" with port 27017 builds
        /// "Server=db1:27017;initial catalog=...".
        /// </summary>
        public void Configurate(string name, string server, string dbName, string username = "", string password = "", int port = 27017)
        {
            if (_configPool.ContainsKey(name)) return;
            var constr = $"Server={server}:{port};initial catalog={dbName};User Id={username};Password={password};";
            var conf = new DBConfiguration(name);
            conf.Configure(name, DbType.MongoDB.ToString(), constr);
            _configPool.TryAdd(name.ToLowerInvariant(), conf);
        }

        /// <summary>
        /// Looks up the exact name first, then loads the default file if the pool is empty, then
        /// returns the first entry under any name.
        /// </summary>
        public DBConfiguration GetConfig(string name = "kernel")
        {
            if (string.IsNullOrEmpty(name)) name = "kernel";
            name = name.ToLowerInvariant();
            if (_configPool.TryGetValue(name, out var found)) return found;

            // 如果池为空，尝试自动加载默认配置
            if (_configPool.Count == 0)
            {
                // Load errors are swallowed here, so the fallback and the final exception below
                // decide the outcome.
                try
                {
                    Configurate();
                }
                catch { }
                if (_configPool.TryGetValue(name, out found)) return found;
            }

            // 最后回退：返回池中第一个配置
            foreach (var kvp in _configPool)
                return kvp.Value;

            // Reached only when the pool is still empty after the load attempt.
            throw new InvalidOperationException($"未找到数据库配置 [{name}]，请确认 db.config.json 已正确配置。");
        }

        /// <summary>
        /// Returns a copy, so later pool changes don't show in it and edits to it don't reach the
        /// pool.
        /// </summary>
        public IReadOnlyDictionary<string, DBConfiguration> Configs => new Dictionary<string, DBConfiguration>(_configPool, StringComparer.OrdinalIgnoreCase);

        private void ParseJson(string json)
        {
            // 剥去可能的 JSONC 注释
            var cleanedLines = json.Split('\n').Select(l =>
            {
                // Cuts each line at its first "//" that lies outside a string value.
                var ci = IndexOfLineComment(l);
                return ci < 0 ? l : l[..ci];
            });
            var cleaned = string.Join('\n', cleanedLines);

            using var doc = JsonDocument.Parse(cleaned, new JsonDocumentOptions
            {
                AllowTrailingCommas = true,
                CommentHandling = JsonCommentHandling.Skip
            });
            var root = doc.RootElement;

            // Expects {"Databases": {"name": {"DbType": "...", "ConnectionString": "..."}}}, and
            // each property name becomes a lowercased key.
            if (root.TryGetProperty("Databases", out var databases))
            {
                foreach (var prop in databases.EnumerateObject())
                {
                    var dbName = prop.Name.ToLowerInvariant();
                    if (!_configPool.ContainsKey(dbName))
                    {
                        // A missing or null DbType defaults to MongoDB, and a missing
                        // ConnectionString defaults to empty.
                        var dbType = DbType.MongoDB.ToString();
                        var connStr = "";
                        if (prop.Value.TryGetProperty("DbType", out var dt)) dbType = dt.GetString() ?? dbType;
                        if (prop.Value.TryGetProperty("ConnectionString", out var cs)) connStr = cs.GetString() ?? "";
                        var conf = new DBConfiguration(dbName);
                        conf.Configure(dbName, dbType, connStr);
                        _configPool.TryAdd(dbName, conf);
                    }
                }
            }
            else
            {
                // legacy support: single database config at root level
                var dbType = DbType.MongoDB.ToString();
                var connStr = "";
                if (root.TryGetProperty("DbType", out var dt)) dbType = dt.GetString() ?? dbType;
                if (root.TryGetProperty("ConnectionString", out var cs)) connStr = cs.GetString() ?? "";
                // A root-level config is always stored as "kernel", the name GetConfig uses by
                // default.
                var conf = new DBConfiguration("kernel");
                conf.Configure("kernel", dbType, connStr);
                _configPool.TryAdd("kernel", conf);
            }
        }

        private static int IndexOfLineComment(string line)
        {
            var inString = false;
            for (var i = 0; i < line.Length - 1; i++)
            {
                var c = line[i];
                if (inString)
                {
                    if (c == '\\') i++;
                    else if (c == '"') inString = false;
                }
                else if (c == '"') inString = true;
                else if (c == '/' && line[i + 1] == '/') return i;
            }
            return -1;
        }

        private async Task<string> DownloadAsync(string url)
        {
            using var client = new HttpClient();
            var response = await client.GetAsync(url);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
    }
}

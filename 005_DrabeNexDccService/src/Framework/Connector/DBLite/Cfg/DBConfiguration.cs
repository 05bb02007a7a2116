/*
 * Holds one database's settings and fills them from a semicolon-separated key=value connection
 * string. Configure stores the name and the raw string and parses the type name, falling back to
 * MongoDB. It then runs the parser, which overwrites only the fields whose keys it finds. The raw
 * string is kept unchanged next to the parsed parts.
 */
using System;

namespace DrabeNex.DccService.Framework.Connector.DBLite.Cfg
{
    [Serializable]
    public class DBConfiguration
    {
        public string Name { get { return _name; } }
        public DbType DbType { get { return _dbType; } }
        public string Server { get { return _server; } }
        public int Port { get { return _port; } }
        public string DatabaseName { get { return _databaseName; } }
        public string Username { get { return _username; } }
        public string Password { get { return _password; } }
        /// <summary>
        /// The string exactly as given; LiteDbProviderFactory uses it as the database file path.
        /// </summary>
        public string RawConnectionString { get { return _rawConnectionString; } }

        private string _name = string.Empty;
        private DbType _dbType = DbType.MongoDB;
        private string _server = string.Empty;
        /// <summary>
        /// 27017 stays the port when the string gives none.
        /// </summary>
        private int _port = 27017;
        private string _databaseName = string.Empty;
        private string _username = string.Empty;
        private string _password = string.Empty;
        private string _rawConnectionString = string.Empty;

        public DBConfiguration(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Sets the fields directly and leaves RawConnectionString empty.
        /// </summary>
        public DBConfiguration(string name, DbType dbType, string server, string dbName, string username = "", string password = "", int port = 27017)
        {
            _name = name;
            _dbType = dbType;
            _server = server;
            _databaseName = dbName;
            _username = username;
            _password = password;
            _port = port;
        }

        public void Configure(string name, string dbTypeStr, string connectionString)
        {
            _name = name;
            _rawConnectionString = connectionString;

            // Matching ignores case, so "mongodb" is accepted; an unrecognised name silently
            // becomes MongoDB.
            if (Enum.TryParse<DbType>(dbTypeStr, true, out var t))
                _dbType = t;
            else
                _dbType = DbType.MongoDB;

            // Fields that the string doesn't mention keep their earlier values.
            ParseConnectionString(connectionString);
        }

        private void ParseConnectionString(string constr)
        {
            if (string.IsNullOrWhiteSpace(constr)) return;

            // A string with no '=' is taken whole as the database name; for example, "app.db" sets
            // DatabaseName to "app.db".
            if (!constr.Contains('='))
            {
                _databaseName = constr;
                return;
            }

            // Empty segments, such as one after a trailing ';', are dropped, and segments without
            // '=' are skipped below.
            var keyVals = constr.Split(';', StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in keyVals)
            {
                var equalIdx = item.IndexOf('=');
                if (equalIdx < 0) continue;
                // Keys are trimmed and lowercased, so "Initial Catalog" matches, and values keep
                // their case. Splitting only at the first '=' keeps a value that itself contains
                // '=' whole.
                var key = item[..equalIdx].Trim().ToLowerInvariant();
                var val = item[(equalIdx + 1)..].Trim();

                switch (key)
                {
                    case "server":
                        // "db1:28000" gives server "db1" and port 28000. With more than one ':',
                        // the server is the text before the first one and the port is left
                        // unchanged.
                        if (val.Contains(':'))
                        {
                            var parts = val.Split(':');
                            _server = parts[0];
                            if (parts.Length == 2 && int.TryParse(parts[1], out int p))
                                _port = p;
                        }
                        else
                        {
                            _server = val;
                        }
                        break;
                    case "initial catalog":
                        _databaseName = val;
                        break;
                    case "user id":
                        _username = val;
                        break;
                    case "password":
                        _password = val;
                        break;
                    // When both this key and a port in Server appear, the one that comes later in
                    // the string wins.
                    case "port":
                        if (int.TryParse(val, out int parsedPort))
                            _port = parsedPort;
                        break;
                }
            }
        }
    }
}

/*
 * Looks up SQL text by key, either from a file under a base directory or from an embedded resource
 * in a named assembly, and caches each text it finds. Changing the base directory or assembly name
 * empties the cache so texts from the old source are not returned. Find then replaces <%name%>
 * placeholders with caller values on each call, leaving the cached text unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    /// <summary>
    /// DB命令集合类
    /// 作为SQL命令查找的依据，但不负责读取资料库进行操作
    /// </summary>
    public class DBCommandStorage
    {
        public Dictionary<string, string> _pool = new Dictionary<string, string>();
        private string _baseDir = string.Empty;
        private String _assemblyName = string.Empty;
        private Object lockhelper = new Object();
        public void SetBaseDir(String dir)
        {
            _baseDir = dir;
            // Cleared under the same lock Find uses for its adds, so a clear cannot interleave
            // with an add.
            lock (lockhelper)
            {
                _pool.Clear();
            }
        }
        public void SetAssemblyName(String name)
        {
            _assemblyName = name;
            lock (lockhelper)
            {
                _pool.Clear();
            }
        }

        /// <summary>
        /// 查找命令
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string Find(string key, Dictionary<string, string> parameters = null, DBCmdStorageType dbst = DBCmdStorageType.EmbeddedResource)
        {
            // The second check inside the lock below keeps Add from throwing on a duplicate key
            // when two callers load the same key at once.
            bool cachedAlready;
            lock (lockhelper)
            {
                cachedAlready = _pool.ContainsKey(key);
            }
            if (!cachedAlready)
            {
                switch (dbst)
                {
                    case DBCmdStorageType.Dir:
                        {
                            //按目录查找
                            var filepath = Path.Combine(_baseDir, key);
                            if (File.Exists(filepath))
                            {
                                var sql = File.ReadAllText(filepath);
                                // An existing but empty file is not cached, so the lookup ends in
                                // the not-found exception.
                                if (!string.IsNullOrEmpty(sql))
                                {
                                    lock (lockhelper)
                                    {
                                        if (!_pool.ContainsKey(key))
                                        {
                                            _pool.Add(key, sql);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    case DBCmdStorageType.EmbeddedResource:
                        {
                            //扫描dll中所有的嵌入资源
                            var assemblies = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(o => o.GetName().Name.ToLowerInvariant() == _assemblyName.ToLowerInvariant());
                       
                            if (assemblies == null)
                            {
                                assemblies = Assembly.Load(_assemblyName);
                               
                            }
                            if (assemblies != null)
                            {
                                // key must be the full manifest resource name; an unknown key
                                // gives a null stream, and the StreamReader then throws
                                // ArgumentNullException instead of the not-found exception.
                                var s = assemblies.GetManifestResourceStream(key);
                                string str;
                                using (var reader = new StreamReader(s))
                                {
                                    str = reader.ReadToEnd();
                                }
                                if (!string.IsNullOrEmpty(str))
                                {
                                    lock (lockhelper)
                                    {
                                        if (!_pool.ContainsKey(key))
                                        {
                                            _pool.Add(key, str);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                }
            }
            string cached;
            bool found;
            lock (lockhelper)
            {
                found = _pool.TryGetValue(key, out cached);
            }
            if (found)
            {
                var sql = cached;
                if (parameters != null)
                {
                    foreach (var p in parameters)
                    {
                        // Parameter names are lowercased before matching, so key "Id" replaces
                        // "<%id%>" but not "<%Id%>"; values are inserted as raw text.
                        sql = sql.Replace("<%" + p.Key.ToLowerInvariant() + "%>", p.Value);
                    }
                }
                return sql;
            }
            throw new Exception("未找到命令");
        }
    }
}

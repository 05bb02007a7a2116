/*
 * Holds app-wide settings as a string dictionary whose keys match case-insensitively, plus
 * properties for the work, cache and replace directories. Each directory property falls back to a
 * folder of the same name under the application base directory when it is unset. Only the setters
 * create a folder on disk, so a getter may return a path that does not exist yet. GetData,
 * AddOrUpdate and GetValue wrap the dictionary and return defaults for missing keys instead of
 * throwing.
 */
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccApp
{
    /// <summary>
    /// 应用程序环境变量
    /// </summary>
    public class AppEnviroment : Dictionary<string, string>
    {
        /// <summary>
        /// These fields stay empty until a setter runs, and the getters treat empty or whitespace
        /// as unset.
        /// </summary>
        private string _dcWorkDir = string.Empty;
        private string _dcCacheDir = string.Empty;
        private string _dcReplaceDir = string.Empty;
        /// <summary>
        /// Keys compare with OrdinalIgnoreCase, so "Port" and "port" address the same entry.
        /// </summary>
        public AppEnviroment()
            : base(StringComparer.OrdinalIgnoreCase) { }

        #region 公共属性

        public string DCWorkDir
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_dcWorkDir))
                {
                    return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WorkDir");
                }
                return _dcWorkDir;
            }
            set
            {
                // A null, empty or whitespace value becomes BaseDirectory\WorkDir before the
                // folder is created, so the stored value is never blank.
                var tmp = string.IsNullOrWhiteSpace(value) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WorkDir") : value;
                if (!Directory.Exists(tmp))
                {
                    Directory.CreateDirectory(tmp);
                }
                _dcWorkDir = tmp;
            }
        }

        public string DCCacheDir
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_dcCacheDir))
                {
                    return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CacheDir");
                }
                return _dcCacheDir;
            }
            set
            {
                // Same fallback rule as DCWorkDir, with BaseDirectory\CacheDir as the default.
                var tmp = string.IsNullOrWhiteSpace(value) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CacheDir") : value;
                if (!Directory.Exists(tmp))
                {
                    Directory.CreateDirectory(tmp);
                }
                _dcCacheDir = tmp;
            }
        }

        public string DCReplaceDir
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_dcReplaceDir))
                {
                    return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReplaceDir");
                }
                return _dcReplaceDir;
            }
            set
            {
                // Same fallback rule as DCWorkDir, with BaseDirectory\ReplaceDir as the default.
                var tmp = string.IsNullOrWhiteSpace(value) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReplaceDir") : value;
                if (!Directory.Exists(tmp))
                {
                    Directory.CreateDirectory(tmp);
                }
                _dcReplaceDir = tmp;
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 获取数据
        /// </summary>
        public T GetData<T>(string key) where T : new()
        {
            // A missing key returns default(T), which is null for reference types despite the
            // new() constraint. A present value goes through the ToObject extension.
            if (this.ContainsKey(key))
            {
                return this[key].ToObject<T>();
            }
            return default!;
        }

        /// <summary>
        /// 添加或更新键值对
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddOrUpdate(string key, string value)
        {
            // Replaces the value when the key exists under any casing, otherwise adds it. An
            // existing entry keeps the key casing it was first added with.
            if (ContainsKey(key))
            {
                this[key] = value;
                return;
            }
            Add(key, value);
        }

        /// <summary>
        /// 根据键获取值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetValue(string key)
        {
            // TryGetValue leaves value null when the key is absent, so callers get an empty string
            // rather than null.
            TryGetValue(key, out string value);
            return value ?? "";
        }

        #endregion
    }
}

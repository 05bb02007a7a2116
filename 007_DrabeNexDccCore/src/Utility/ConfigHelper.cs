/*
 * Stores settings as JSON files. The single user settings object lives in PathHelper.UserPath as
 * user.manifest.json, while any other settings type is saved and loaded by name from
 * PathHelper.DataPath as name.manifest.json. Saving serialises through JsonHelper and overwrites
 * the whole file via FileHelper.ReWriteFile. Loading reads via FileHelper.ReadAllText, which
 * returns an empty string for a missing file.
 */
using DrabeNex.DccCore.Config;

namespace DrabeNex.DccCore.Utility
{
    /// <summary>
    /// 配置操作类
    /// </summary>
    public class ConfigHelper
    {
        /// <summary>
        /// 用户配置文件名
        /// </summary>
        public const string UserConfigName = "user.manifest.json";

        /// <summary>
        /// 主配置文件名
        /// </summary>
        public const string MainConfigName = "main.manifest.json";

        /// <summary>
        /// 保存用户配置
        /// </summary>
        public static void SaveUserConfig()
        {
            var file = PathHelper.CombineFileName(PathHelper.UserPath, UserConfigName);
            var json = JsonHelper.ToJson(UserConfig.Instance);
            FileHelper.ReWriteFile(file, json);
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="config"></param>
        /// <param name="name"></param>
        public static void SaveConfig<T>(T config, string name = "main")
        {
            // The name "main", for example, gives main.manifest.json, the same name as
            // MainConfigName.
            var file = PathHelper.CombineFileName(PathHelper.DataPath, name + ".manifest.json");
            var json = JsonHelper.ToJson(config);
            FileHelper.ReWriteFile(file, json);
        }

        /// <summary>
        /// 加载用户配置
        /// </summary>
        /// <returns></returns>
        public static UserConfig LoadUserConfig()
        {
            var file = PathHelper.CombineFileName(PathHelper.UserPath, UserConfigName);
            var json = FileHelper.ReadAllText(file);
            // A missing or blank file yields a fresh default UserConfig, so this method never
            // returns null; the result is not stored in UserConfig.Instance, which is what
            // SaveUserConfig writes.
            if (string.IsNullOrWhiteSpace(json))
            {
                return new UserConfig();
            }

            return JsonHelper.ToObject<UserConfig>(json) ?? new UserConfig();
        }


        /// <summary>
        /// 加载配置
        /// </summary>
        /// <param name="name">配置名称</param>
        public static T LoadConfig<T>(string name) where T : class
        {
            var file = PathHelper.CombineFileName(PathHelper.DataPath, name + ".manifest.json");
            var json = FileHelper.ReadAllText(file);
            if (string.IsNullOrWhiteSpace(json))
            {
                // Unlike LoadUserConfig, a missing or blank file gives null, so callers must
                // supply their own default.
                return null;
            }

            return JsonHelper.ToObject<T>(json);
        }
    }
}

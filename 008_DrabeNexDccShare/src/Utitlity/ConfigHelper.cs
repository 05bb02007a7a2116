/*
 * Saves and loads configuration objects as JSON files named "name.manifest.json". The user
 * configuration lives under PathHelper.UserPath, and others under PathHelper.DataPath. Saving
 * serializes the object and rewrites its file. Loading turns empty file text into null, or into a
 * new UserConfig for the user file.
 */
using DrabeNex.DccShare.Config;

namespace DrabeNex.DccShare.Utitlity;

/// <summary>
/// 配置项读取和存储
/// </summary>
public class ConfigHelper
{
    /// <summary>
    /// User 配置文件名
    /// </summary>
    public const string UserConfigName = "user.manifest.json";

    /// <summary>
    /// Main 配置文件名
    /// </summary>
    public const string MainConfigName = "main.manifest.json";

    /// <summary>
    /// 保存 User 配置
    /// </summary>
    public static void SaveUserConfig()
    {
        var path = PathHelper.CombineFileName(PathHelper.UserPath, UserConfigName);
        // The shared UserConfig.Instance object is what gets saved.
        var json = JsonHelper.ToJson(UserConfig.Instance);
        FileHelper.ReWriteFile(path, json);
    }

    /// <summary>
    /// 保存配置
    /// </summary>
    public static void SaveConfig<T>(T config, string name = "main")
    {
        // The default name "main" writes the same file name as MainConfigName, which
        // LoadConfig<T>("main") reads back.
        var path = PathHelper.CombineFileName(PathHelper.DataPath, name + ".manifest.json");
        var json = JsonHelper.ToJson(config);
        FileHelper.ReWriteFile(path, json);
    }

    /// <summary>
    /// 读取 User 配置
    /// </summary>
    public static UserConfig LoadUserConfig()
    {
        var json = FileHelper.ReadAllText(PathHelper.CombineFileName(PathHelper.UserPath, UserConfigName));
        if (string.IsNullOrWhiteSpace(json)) return new UserConfig();

        // This method never returns null: an empty file or a null deserialization gives a new
        // default UserConfig.
        return (JsonHelper.ToObject<UserConfig>(json) ?? new UserConfig())!;
    }

    /// <summary>
    /// 读取配置
    /// </summary>
    public static T? LoadConfig<T>(string name) where T : class
    {
        var json = FileHelper.ReadAllText(PathHelper.CombineFileName(PathHelper.DataPath, name + ".manifest.json"));
        // Unlike LoadUserConfig, empty text yields null here, so callers must handle that case.
        if (string.IsNullOrWhiteSpace(json)) return null;
        return JsonHelper.ToObject<T>(json);
    }
}

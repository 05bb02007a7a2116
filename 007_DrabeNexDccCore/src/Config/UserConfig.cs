/*
 * The user's own settings, saved by ConfigHelper.SaveUserConfig as user.manifest.json under
 * PathHelper.UserPath. Instance is read back from that file on first use, so a value saved in an
 * earlier run is what the callers compare against.
 */
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccCore.Config;

/// <summary>
/// 用户配置
/// </summary>
public class UserConfig
{
    private static UserConfig _instance;

    /// <summary>
    /// 当前用户配置，首次读取时从用户配置文件加载
    /// </summary>
    public static UserConfig Instance
    {
        get => _instance ??= ConfigHelper.LoadUserConfig();
        set => _instance = value;
    }

    /// <summary>
    /// 用户选择的服务器地址
    /// </summary>
    public string RFServerUri { get; set; }
}

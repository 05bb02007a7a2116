/*
 * Holds the client's process-wide settings in static state. InitConfig loads the main config,
 * reconciles the server address with the user config and reads every per-app manifest into
 * AppConfigSection, so it must run before anything reads those settings. App settings are looked
 * up by name through GetAppConfig. The directory helpers read keys of the "dcc" entry or fill them
 * in, and write changes back through SaveAppConfig. It also keeps one shared WebView2 environment,
 * built on first request, and a registry of per-module user-state delegates.
 */
using GeneralUpdate.ClientCore;
using Microsoft.Web.WebView2.Core;
using System.Text.Json;
using DrabeNex.DccCore.Config;
using DrabeNex.DccCore.Extensions;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp
{
    /// <summary>
    /// 系统主配置
    /// </summary>
    public static class SELBETROEnviroment
    {
        private static FromServiceConfigDto _configDto = null;

        public static FromServiceConfigDto ServiceConfig
        {
            get => _configDto;
        }
        

        /// <summary>
        /// 本地应用configs
        /// </summary>
        public static Dictionary<string, AppEnviroment> AppConfigSection { get; set; } = new();
        
        /// <summary>
        /// 主配置
        /// </summary>
        public static MainConfig MainConfig { get; set; } = null;

        /// <summary>
        /// 会话
        /// </summary>
        public static Session Session { get; set; } = null;

        /// <summary>
        /// 令牌
        /// </summary>
        public static AccessToken AccessToken { get; set; } = null;

        /// <summary>
        /// 系统环境
        /// </summary>
        public static OSInfo CurrentOS { get; set; }

        /// <summary>
        /// Shared by every caller of BuildWebViewEnvironment and stays null until a creation
        /// succeeds.
        /// </summary>
        private static CoreWebView2Environment? _webView2Environment = null;

        /// <summary>
        /// web2环境
        /// </summary>
        public static CoreWebView2Environment? WebView2Environment => _webView2Environment;

        /// <summary>
        /// 创建WebView2环境
        /// </summary>
        /// <returns></returns>
        public static async Task<CoreWebView2Environment> BuildWebViewEnvironment()
        {
            // Only the first successful call creates the environment, and later calls return that
            // same instance. After a failure the field stays null, so the next call tries again.
            if (_webView2Environment is null)
            {
                try
                {
                    // The extra browser arguments turn off the HTTP cache and give the disk cache
                    // a size of zero.
                    var options = new CoreWebView2EnvironmentOptions()
                    {
                        AdditionalBrowserArguments = "--disable-http-cache --disk-cache-size=0"
                    };
                    var cachedPath = PathHelper.CombinePathName(AppContext.BaseDirectory, "Cached", true);
                    // A null browser folder makes WebView2 use the installed runtime, and
                    // cachedPath becomes its user data folder.
                    _webView2Environment = await CoreWebView2Environment.CreateAsync(null,cachedPath,options);
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so the method then returns null to
                    // its caller.
                    LogHelper.Error(ex, "创建webview环境失败！");
                }
            }

            return _webView2Environment;
        }

        /// <summary>
        /// 服务器配置
        /// </summary>
        public static void InitConfig()
        {
            // When LoadConfig returns null, a fresh MainConfig with its built-in defaults is used,
            // so MainConfig is never null after this line.
            MainConfig = ConfigHelper.LoadConfig<MainConfig>("main") ?? new MainConfig();
            
            //某些从后台服务初始化的信息
            var userConfig = UserConfig.Instance;
            // An empty user value is seeded from the main config and the user config is saved at
            // once.
            if (string.IsNullOrWhiteSpace(userConfig.RFServerUri))
            {
                userConfig.RFServerUri = MainConfig.RFServerUri;
                ConfigHelper.SaveUserConfig();
            }
            if (!string.IsNullOrWhiteSpace(userConfig.RFServerUri)
                && !userConfig.RFServerUri.Equals(MainConfig.RFServerUri, StringComparison.OrdinalIgnoreCase))
            {
                MainConfig.RFServerUri = userConfig.RFServerUri;
            }
            
            //本地应用配置文件
            var files = Directory.GetFiles(PathHelper.CombinePathName(PathHelper.DataPath, "apps", true));
            // Each file becomes one entry keyed by its file name. Files that are empty or
            // deserialize to null are skipped.
            foreach (var file in files)
            {
                var tuple = LoadAppConfigs(file);
                if (tuple is not null)
                {
                    // Dictionary.Add throws on a duplicate key. Two files that map to the same
                    // name, such as "dcc.json" and "dcc.manifest.json", stop the load with an
                    // exception, and so does a second call of InitConfig.
                    AppConfigSection.Add(tuple.Item1, tuple.Item2);
                }
            }
        }

        /// <summary>
        /// Keyed by module name. Because registration uses TryAdd, each module keeps the first
        /// delegate it was given.
        /// </summary>
        private static Dictionary<string, Func<AjaxResult>> _userStateEvents = new();
        /// <summary>
        /// 获取某模块用户状态的委托
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        public static Func<AjaxResult>? GetUserStateModuleEvent(string module)
        {
            Func<AjaxResult>? @event;

            // TryGetValue leaves @event null when the module has no registration, so callers get
            // null rather than an exception.
            _ = _userStateEvents.TryGetValue(module, out @event);

            return @event;
        }

        /// <summary>
        /// 注册某模块用户状态改变的委托
        /// </summary>
        /// <param name="module"></param>
        /// <param name="func"></param>
        public static void RegeditUserStateModuleEvent(string module, Func<AjaxResult> func)
        {
            // A later registration for a module that already has one is ignored without notice,
            // and the earlier delegate stays.
            _userStateEvents.TryAdd(module, func);
        }

        /// <summary>
        /// 读取某个app的配置
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static AppEnviroment GetAppConfig(string name)
        {
            // For an unknown name a new empty AppEnviroment is stored in AppConfigSection, so
            // later reads see its values; they are written to disk only by SaveAppConfig.
            if (!AppConfigSection.TryGetValue(name, out var appConfig)) AppConfigSection[name] = appConfig = new AppEnviroment();
            return appConfig;
        }

        /// <summary>
        /// 获取工作目录
        /// </summary>
        /// <returns></returns>
        public static string GetWorkDir()
        {
            // Returns an empty string when the "dcc" entry or its DCWorkDir key is absent.
            if (GetAppConfig("dcc").TryGetValue("DCWorkDir", out var value))
            {
                return value;
            }
            return string.Empty;
        }
        /// <summary>
        /// 设置默认的工作目录
        /// </summary>
        public static void TryDefaultWorkDir()
        {
            // needReset ends true only when DCWorkDir exists and names an existing directory. A
            // missing key or a missing directory leaves it false, and then the "Storage" folder
            // under the base directory is written and saved.
            var needReset = true;
            var config = GetAppConfig("dcc");
            if (config.TryGetValue("DCWorkDir", out var workDir))
            {
                if (!Directory.Exists(workDir))
                {
                    needReset = false;
                }
            }
            else
            {
                needReset = false;
            }

            if (!needReset)
            {
                config.AddOrUpdate("DCWorkDir", Path.Combine(AppContext.BaseDirectory, "Storage"));
                SaveAppConfig("dcc", config);
            }

        }
        /// <summary>
        /// 获取缓存目录
        /// </summary>
        /// <returns></returns>
        public static string GetCacheDir()
        {
            if (GetAppConfig("dcc").TryGetValue("DCCacheDir", out var value))
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// 设置默认的缓存目录
        /// </summary>
        public static void TryDefaultCachedDir()
        {
            // Same rule as TryDefaultWorkDir, applied to DCCacheDir. The stored path is kept only
            // if that directory exists; otherwise "Cached" under the base directory is stored and
            // saved.
            var needReset = true;
            var config = GetAppConfig("dcc");
            if (config.TryGetValue("DCCacheDir", out var value))
            {
                if (!Directory.Exists(value))
                {
                    needReset = false;
                }
            }
            else
            {
                needReset = false;
            }

            if (!needReset)
            {
                config.AddOrUpdate("DCCacheDir", Path.Combine(AppContext.BaseDirectory, "Cached"));
                SaveAppConfig("dcc", config);
            }
        }

        /// <summary>
        /// 获取临时目录
        /// </summary>
        /// <returns></returns>
        public static string GetReplaceDir()
        {
            if (GetAppConfig("dcc").TryGetValue("DCReplaceDir", out var value))
            {
                return value;
            }
            return string.Empty;
        }

        /// <summary>
        /// 设置默认的临时目录
        /// </summary>
        public static void TryDefaultReplaceDir()
        {
            // Same rule, applied to DCReplaceDir, with "Temp" under the base directory as the
            // fallback.
            var needReset = true;
            var config = GetAppConfig("dcc");
            if (config.TryGetValue("DCReplaceDir", out var value))
            {
                if (!Directory.Exists(value))
                {
                    needReset = false;
                }
            }
            else
            {
                needReset = false;
            }

            if (!needReset)
            {
                config.AddOrUpdate("DCReplaceDir", Path.Combine(AppContext.BaseDirectory, "Temp"));
                SaveAppConfig("dcc", config);
            }
        }

        #region 当前工作目录

        /// <summary>
        /// 获取当前服务域名IP
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentWorkIp()
        {
            // The chain gives "" when CurrentOS, its Host or the resulting sequence is null.
            // FirstOrDefault on an empty sequence yields null, which the final ?? also turns into
            // "".
            return CurrentOS?.Host?.UrlToDirectories()?.FirstOrDefault() ?? "";
        }

        /// <summary>
        /// 获取Host对应的工作目录
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        public static string GetWorkDirectoryHostPrefix(string host)
        {
            return host.UrlToDirectory();
        }

        #endregion
        
        /// <summary>
        /// 保存主配置
        /// </summary>
        public static void SaveMainConfig()
        {
            // Writes the in-memory MainConfig under the name "main", so an RFServerUri taken from
            // the user config in InitConfig is persisted only once this runs.
            ConfigHelper.SaveConfig<MainConfig>(MainConfig, "main");
        }
        

        public static void SaveAppConfig(string name, AppEnviroment config)
        {
            // The file is always "<name>.manifest.json" in the apps folder of PathHelper.DataPath,
            // the folder InitConfig reads them from. LoadAppConfigs maps that file name back to
            // the same name.
            var dir = Path.Combine(PathHelper.DataPath, "apps", name + ".manifest.json");
            var dirName = Path.GetDirectoryName(dir);
            // Creates the apps folder first, so writing the manifest does not fail when the folder
            // is missing.
            if (!string.IsNullOrEmpty(dirName) && !Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }

            var v = JsonHelper.ToJson(config, null);
            FileHelper.ReWriteFile(dir, v);

        }
        

        /// <summary>
        /// 私有方法:
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static Tuple<string,AppEnviroment>? LoadAppConfigs(string fileName)
        {
            var str = FileHelper.ReadFile(fileName);
            if (string.IsNullOrWhiteSpace(str))
            {
                return null;
            }

            var config = JsonHelper.ToObject<AppEnviroment>(str, null);
            if (config is null)
            {
                return null;
            }
            // Example: "dcc.manifest.json" becomes "dcc.manifest" without its extension, then
            // "dcc" after Replace. Replace removes every ".manifest" in the name, not only a
            // trailing one.
            return new Tuple<string, AppEnviroment>(Path.GetFileNameWithoutExtension(fileName).Replace(".manifest",""), config);
        }
    }

    /// <summary>
    /// 主服务器配置
    /// </summary>
    public class MainConfig
    {
        /// <summary>
        /// 模块服务端口号
        /// </summary>
        public int LocalModuleServicePort { get; set; } = 23023;

        /// <summary>
        /// 是否悬浮快捷按钮
        /// </summary>
        public bool FloatingIcon { get; set; } = true;

        public int FileOpenTaskType { get; set; } = 1;

        /// <summary>
        /// 快捷键启用
        /// </summary>
        public bool FastKeyEnabled { get; set; } = true;


        /// <summary>
        /// 快捷键列表
        /// </summary>
        public List<FastKey> FastKeys { get; set; } = new List<FastKey>();

        /// <summary>
        /// 本地/远程模式解决方案任务列表
        /// </summary>
        public List<WorkTaskConfig> WorkTasks { get; set; } = new();


        public int SpeechType { get; set; } = 1;

        /// <summary>
        /// InitConfig reconciles this value with the user config, and a different non-empty user
        /// value wins.
        /// </summary>
        public string RFServerUri { get; set; } = "";

        public string Homepage { get; set; } = "";
        public int LocalServerPort { get; set; } = 5248;


        #region 用户旧配置项

        /// <summary>
        /// 无操作窗口
        /// </summary>
        public bool CreateNoWindow { get; set; }

        /// <summary>
        /// 优先浏览器
        /// </summary>
        public BrowserType BrowserType { get; set; }

        /// <summary>
        /// 语音
        /// </summary>
        public bool SpeechEnabled { get; set; }

        /// <summary>
        /// 开机启动
        /// </summary>
        public bool StartWithOS { get; set; }

        /// <summary>
        /// 自动打开浏览器
        /// </summary>
        public bool AutoOpen { get; set; }

        /// <summary>
        /// 自动启动本地服务
        /// </summary>
        public bool AutoStartLocalServer { get; set; }

        #endregion

        /// <summary>
        /// Left out of System.Text.Json serialization. Program computes it from DccMode at each
        /// start.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public string DCCAppUrl { get; set; }

        /// <summary>
        /// 扩展资源位置配置
        /// </summary>
        public List<ExtendResourceConfig> ExtendResources { get; set; } = new List<ExtendResourceConfig>();

        /// <summary>
        /// 文件打开关联软件配置
        /// </summary>
        public List<FileAssociationSetting> FileAssociationSettings { get; set; } = new List<FileAssociationSetting>();

        /// <summary>
        /// 运行模式：1，产品，2，测试，3，本地开发
        /// </summary>
        public string DccMode { get; set; } = "1";
    }

    /// <summary>
    /// 快捷键
    /// </summary>
    public class FastKey
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// 键值
        /// </summary>
        public string Code { get; set; } = "";

        /// <summary>
        /// 主键
        /// </summary>
        public int PrimaryKey { get; set; } 


        /// <summary>
        /// 辅助键 0:无，1:Alt,2:Ctrl+shift,4:shift
        /// </summary>
        public int SecondKey { get; set; } = 0;

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// 扩展资源配置
    /// </summary>
    public class ExtendResourceConfig
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public string AppId { get; set; } = "";

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = "";

        /// <summary>
        /// 应用默认打开的视图
        /// </summary>
        public string StartView { get; set; } = "";

        /// <summary>
        /// 默认展示类型
        /// </summary>
        public DisplayType DisplayType { get; set; } = DisplayType.ImageAndText;

        /// <summary>
        /// 图标
        /// </summary>
        public string Logo { get; set; } = "";

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; } = "";

        /// <summary>
        /// 安装更新包地址
        /// </summary>
        public string InstallUrl { get; set; } = "";

        /// <summary>
        /// 版本检测地址
        /// </summary>
        public string VersionUrl { get; set; } = "";

        /// <summary>
        /// 展示位置
        /// 0:客户端主界面快捷方式
        /// 1: 工具
        /// </summary>
        public List<ExtendResourcePosition> Positions { get; set; } = new List<ExtendResourcePosition>();

        /// <summary>
        /// 拓展应用接收给参数的配置项
        /// </summary>
        public List<ExtendResourceSetting> Settings { get; set; } = new List<ExtendResourceSetting>();

        public int ViewType { get; set; }
        public int AppType { get; set; }

        /// <summary>
        /// 0：无，1：左侧，2：右侧  
        /// </summary>
        public int PreSplider { get; set; } = 0;
    }

    /// <summary>
    /// Holds one named setting that an extended app receives, with Id used as its key.
    /// </summary>
    public class ExtendResourceSetting
    {
        /// <summary>
        /// 键
        /// </summary>
        public string Id { get; set; } = "";
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
    }
}

/*
 * Static runtime hub, and Init must run before anything else here. Init records the arguments,
 * hooks kernel assembly loading, registers the default authorization, reads the kernel manifest
 * and sets up a state machine shared by all kernels. Start and Run build kernels through
 * startKernel, which injects cache, finders, messaging and authorization, then moves each kernel
 * from Default to Injected to Running. The parameter helpers read from Redis first and fall back
 * to the database. AddParameter writes to the database and then drops the tag's cache key. The CDN
 * overloads put the memoized ImageCDN value in front of relative URLs.
 */
using DrabeNex.DccCore.Utility;
using DrabeNex.DccService.Framework.Authorization;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Cfg;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Authorization;
using DrabeNex.DccService.Framework.Contracts.Generic;
using DrabeNex.DccService.Framework.Core.DBAccess;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Kernel;
using DrabeNex.DccService.Framework.Modules;
using System.Data;
using System.Collections.Concurrent;
using Microsoft.Extensions.Hosting;
using DrabeNex.DccService.Framework.OSException;
using System.Reflection;
using System.Runtime.Loader;
using ZalvaRia.OV.Framework.Generatoers;
using System.Text.Json;
using DrabeNex.DccService.Framework.Utility;

namespace DrabeNex.DccService.Framework
{
    /// <summary>
    ///     HMB运行时的封装类
    /// </summary>
    class OSRuntime 
    {
        /// <summary>
        ///     系统配置
        /// </summary>
        public static OSConfig Config { get { return _config; } }

        /// <summary>
        ///     初始化
        /// </summary>
        /// <param name="config"></param>
        public static void Init(OSConfig config, IHostApplicationLifetime lifetime,params string[] args)
        {
            // Stored first so GetArgument and GetArgumentString work from the start; both return
            // empty strings until this is set.
            Arguments = args;

            // Attached before any kernel is built, because kernel dependencies are found only
            // through Default_Resolving; the event fires only after the default context fails to
            // find an assembly.
            AssemblyLoadContext.Default.Resolving += Default_Resolving;
            _config = config;

            //初始化Kernel工厂
            _kernelFactory = new KernelFactory();
            _kernelFactory.Configurate(lifetime);

            //初始化DbLite的配置管理器
            DBConfigManager.Current.Configurate(Path.Combine(AppContext.BaseDirectory,"Data", "db.config.json"));

            //初始化默认授权验证
            var autho = new HawkerAuthorization();
            // Registered under admin, which is also the fallback GetHawkerAuthorization uses when
            // a kernel config names no authorization; only names in this dictionary are accepted
            // there.
            autho.Init();//初始化可编辑的授权项
            _authorizations.Add("admin", autho);

            //获取内核管理文件清单
            var manifest = Path.Combine(AppContext.BaseDirectory, "Data", "Kernels", "kernel.manifest.json");
            // Without a manifest, _kernelConfigs stays the empty list from its initializer, so
            // Start starts nothing and Run throws for every name.
            if (File.Exists(manifest))
            {
                // A null deserialization result becomes an empty list, so the count check rejects
                // it just like an empty array.
                _kernelConfigs = JsonHelper.ToObject<List<KernelConfig>>(File.ReadAllText(manifest, System.Text.Encoding.UTF8)) ?? new List<KernelConfig>();
                if (_kernelConfigs.Count == 0)
                {
                    throw new SELBETROException("缺少内核主配置文件", "selbetro");
                }

            }

            //初始化服务状态机
            _stateMachine = new StateMachine();
            // This one instance is handed to every kernel in startKernel, so all kernels share it.
            _stateMachine.Configurate(_config.Redis);
        }

        public static ICollection<string> Urls { get; set; } = new List<string>();

        /// <summary>
        ///     系统运行参数管理
        /// </summary>
        public static string[] Arguments { get; set; } = null!;
        /// <summary>
        ///     获取指定名称的参数
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetArgument(string key)
        {
            // Uses the element after the first exact, case-sensitive match of key that has a
            // usable value. With --port 8080 --debug, GetArgument of --port gives 8080, while
            // --debug gives empty because nothing follows it. A following element that starts with
            // -- counts as the next flag, and the loop then goes on, so a later repeat of the key
            // can still supply a value.
            if (Arguments == null) { return string.Empty; }
            for (int i = 0; i < Arguments.Length; i++)
            {
                if (Arguments[i] == key)
                {
                    if (Arguments.Length >= (i + 2))
                    {
                        if (Arguments[i + 1].StartsWith("--") == false)
                        {
                            return Arguments[i + 1];
                        }
                        
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        ///     获取所有参数
        /// </summary>
        /// <returns></returns>
        public static string GetArgumentString()
        {
            if (Arguments == null) { return string.Empty; }
            // Joined with single spaces and no quoting, so an argument that contains spaces cannot
            // be told apart afterwards.
            return String.Join(" ", Arguments);
        }

        /// <summary>
        /// Looks in a kernels folder beside the application folder. The prefix is stripped from the
        /// simple name to form the subfolder, so DrabeNex.DccService.KernelModules.Orders is sought
        /// as kernels/.Orders/DrabeNex.DccService.KernelModules.Orders.dll. A name without the
        /// prefix uses its full name as the folder. Returning null leaves the load to fail or to
        /// other handlers.
        /// </summary>
        private static Assembly? Default_Resolving(AssemblyLoadContext context, AssemblyName assemblyName)
        {
            if (!string.IsNullOrEmpty(assemblyName.Name))
            {
                //去掉模块调用时的前缀，以适应统一的文件夹名称
                var paths = assemblyName.Name.Replace("DrabeNex.DccService.KernelModules", "");
                var assemblyFilepath = Path.GetFullPath(Path.Combine(
                    AppContext.BaseDirectory, $"..{Path.DirectorySeparatorChar}", "kernels", paths, $"{assemblyName.Name}.dll"));

                if (File.Exists(assemblyFilepath))
                {
                    return context.LoadFromAssemblyPath(assemblyFilepath);
                }
            }
            return null;
        }

        //可用运行内核定义
        static ConcurrentDictionary<string, Ikernel> _kernels = new ConcurrentDictionary<string, Ikernel>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Its token goes to every kernel when it is built and started, so cancelling it reaches
        /// all kernels at once.
        /// </summary>
        static CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// An empty default until Init replaces it, so the Redis settings read elsewhere are only
        /// meaningful after Init.
        /// </summary>
        static OSConfig _config = new OSConfig();

        public static List<KernelConfig> KernelConfigCollection { get { return _kernelConfigs; } }
        static List<KernelConfig> _kernelConfigs = new List<KernelConfig>();

        /// <summary>
        /// The whole list is cached under the key Parameters. On a miss, every record with Status 1
        /// is loaded from the database and written back. Each access opens and disposes its own
        /// database and Redis factories.
        /// </summary>
        public static List<Sys_Parameters> Parameters 
        {
            get 
            {
                var pkey = "Parameters";
                using var dbFactory = new UnionDBFactory();
                using var rFactory = new RedisProviderFactory(OSRuntime.Config.Redis);
                var list = rFactory.Context.StringGet<List<Sys_Parameters>>(pkey);
                if (list == null)
                {
                    list = new ParametersAccess(dbFactory.KernelFactory.Value.Context).GetAll().Where(o=>o.Status == 1).ToList();
                    rFactory.Context.StringSet(pkey, list);
                }
                return list;
            }
        }

        /// <summary>
        /// Reverse lookup within one tag that returns the name of the first entry whose value
        /// equals value. For Male=1 and Female=2, value 2 gives Female. An empty value returns at
        /// once without touching the cache or the database.
        /// </summary>
        public static string GetParameterKey(string tag,string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            var pkey = "Parameters_"+ tag;
            using var dbFactory = new UnionDBFactory();
            using var rFactory = new RedisProviderFactory(OSRuntime.Config.Redis);
            // Cached under Parameters_ plus the tag. A tag missing from the database is not
            // cached, so every call for it queries the database again.
            var item = rFactory.Context.StringGet<Sys_Parameters>(pkey);
            if (item == null)
            {
                item = new ParametersAccess(dbFactory.KernelFactory.Value.Context).SingleByTag(tag);
                if (item != null)
                {
                    rFactory.Context.StringSet(pkey, item);
                }
                
            }
            if (item != null && item.Parameters != null)
            {
                var c = item.Parameters.FirstOrDefault(o=>o.Value == value);
                // With no match, FirstOrDefault yields the default pair, whose Key is null, so the
                // result is null rather than empty.
                return c.Key;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same per-tag cache and database fallback as GetParameterKey. Returns an empty dictionary
        /// when the tag is unknown or has no entries.
        /// </summary>
        public static Dictionary<string,string> GetParameterDictionary(string tag)
        {
            var pkey = "Parameters_" + tag;
            using var dbFactory = new UnionDBFactory();
            using var rFactory = new RedisProviderFactory(OSRuntime.Config.Redis);
            var item = rFactory.Context.StringGet<Sys_Parameters>(pkey);
            if (item == null)
            {
                item = new ParametersAccess(dbFactory.KernelFactory.Value.Context).SingleByTag(tag);
                if (item != null)
                {
                    rFactory.Context.StringSet(pkey, item);
                }

            }
            if (item != null)
            {
                return item.Parameters ?? new();
            }
            return new();
        }

        /// <summary>
        /// The stored value becomes id and the name becomes name, so Male=1 turns into id 1, name
        /// Male.
        /// </summary>
        public static List<DictParameter> GetParameterDictionaryToList(string tag)
        {
            var item = GetParameterDictionary(tag);
            var list = new List<DictParameter>();
            foreach (var data in item)
            {
                list.Add(new DictParameter
                {
                    id = data.Value,
                    name = data.Key
                });
            }

            return list;
        }

        /// <summary>
        /// Adds only when the name is absent, so an existing name keeps its old value. The check
        /// uses the cached dictionary, but the write works on a fresh database read. The cache key
        /// is deleted only after the database write, so the next read reloads it.
        /// </summary>
        public static void AddParameter(string tag,string name,string value,string text = "")
        {
            var item = GetParameterDictionary(tag);
            if (!item.ContainsKey(name))
            {
                
                //添加到缓存和数据库
                using var dbFactory = new UnionDBFactory();
                var dbAccess = new ParametersAccess(dbFactory.KernelFactory.Value.Context);
                var p = dbAccess.SingleByTag(tag);
                // A new record gets Status 1, the given text and this single entry; text is used
                // only here.
                if (p == null)
                {
                    p = new Sys_Parameters()
                    {
                        AddId = "system",
                        AddName = "system",
                        AddTime = DateTime.Now,
                        Tag = tag,
                        Parameters = new Dictionary<string, string>(),
                        Status = 1,
                        Text = text
                    };
                    p.Parameters.Add(name, value);

                    dbAccess.Insert(p,false);

                }
                else
                {
                    // Checked again on the database copy because the cached dictionary may be
                    // stale. The audit fields are overwritten in either case.
                    if (!p.Parameters.ContainsKey(name))
                    {
                        p.Parameters.Add(name, value);
                    }
                    p.AddId = "system";
                    p.AddName = "system";
                    p.AddTime = DateTime.Now;
                    dbAccess.Update(p, false);
                }

                using var rFactory = new RedisProviderFactory(Config.Redis);
                rFactory.Context.KeyDelete("Parameters_" + tag);
            }
        }

        /// <summary>
        ///     系统信息
        /// </summary>
        public static Sys_Info SysInfo
        {
            get 
            {
                // Loaded once and kept for the life of the process, so later edits to the record
                // are not seen. A null result is loaded again on the next access.
                if (_sysInfo == null) 
                {
                    using var unoinDbFactory = new UnionDBFactory();
                    var dbAccess = new SysInfoAccess(unoinDbFactory.KernelFactory.Value.Context);
                    _sysInfo = dbAccess.SingleInfo();
                }
                return _sysInfo;
            }
        }
        
        /// <summary>
        ///     CDN图片
        /// </summary>
        /// <param name="content"></param>
        /// <param name="html"></param>
        /// <returns></returns>
        public static string CDN(string content,bool html = false)
        {
            // Html mode passes each distinct image URL to plain mode and replaces every occurrence
            // of it; URLs starting with http, // or data:image/jpg; are skipped. Plain mode
            // prefixes a relative URL only when ImageCDN starts with http, with no separator
            // added: /upload/a.jpg becomes ImageCDN followed directly by /upload/a.jpg.
            if (string.IsNullOrWhiteSpace(content))
            {
                return string.Empty;
            }
            if (html)
            {
                //匹配Html
                var list = HtmlUtility.GetHtmlImageUrlList(content);
                if (list != null && list.Length > 0)
                {
                    // Deduplicated because a second Replace of the same URL would prefix text that
                    // already carries the CDN value.
                    list = list.Distinct().ToArray();
                    foreach ( var s in list)
                    {
                        if (!s.StartsWith("http") && !s.StartsWith("//") && !s.StartsWith("data:image/jpg;"))
                            content = content.Replace(s, CDN(s));
                    }
                }
                return content;
            }
            else
            {
                var cdn = SysInfo.ImageCDN;
                if (!string.IsNullOrEmpty(cdn) && cdn.StartsWith("http"))
                {
                    if (!content.StartsWith("http") && !content.StartsWith("//"))
                    {
                        return cdn + content;
                    }
                    return content;
                }
                return content;
            }
        }
        
        /// <summary>
        ///     图片集合
        /// </summary>
        /// <param name="urls"></param>
        /// <returns></returns>
        public static List<string> CDN(List<string> urls)
        {
            // Null and empty entries are dropped. When ImageCDN starts with http, entries
            // beginning with http stay as they are and all others get the prefix. Otherwise every
            // entry is copied unchanged.
            var names = new List<string>();
            if (urls == null || urls.Count <= 0)
            {
                return names;
            }

            foreach (var url in urls)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    var cdn = SysInfo.ImageCDN;
                    if (!string.IsNullOrEmpty(cdn) && cdn.StartsWith("http"))
                    {
                        names.Add(url.StartsWith("http") ? url : cdn + url);
                    }
                    else
                    {
                        names.Add(url);
                    }
                    
                }
            }


            return names;
        }

        static Sys_Info _sysInfo = null!;

        static Dictionary<string, IHawkerAuthorization> _authorizations = new Dictionary<string, IHawkerAuthorization>();

        static IUserStateMachine _stateMachine = null!;
        private static object lockHelper = new object();

        /// <summary>
        ///     获取后台App列表
        /// </summary>
        public static List<App> AppList
        {
            // Queried on every access and never cached.
            get
            {
                using var dbFactory = new UnionDBFactory();
                var dbAccess = new AppAccess(dbFactory.KernelFactory.Value.Context);
                var apps = dbAccess.GetAll().Where(w=>w.Status == 1).ToList();
                return apps;
            }
        }
        /// <summary>
        ///     读取App的配置信息并反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="app"></param>
        /// <returns></returns>
        public static T GetConfig<T>(App app) where T : class, new()
        {
            // Reads ConfigInfo under the short type name, so EmailInfo is looked up under the key
            // EmailInfo. A null app, a missing key or a null result falls back to the matching
            // SysInfo part for WechatConfig, EmailInfo and SMSInfo; any other type returns null.
            var json = default(T);
            var type = typeof(T);
            var str = type.Name;
            if (app != null && app.ConfigInfo.ContainsKey(str))
            {
                json = JsonHelper.ToObject<T>(app.ConfigInfo[str]);
            }

            if (json == null)
            {
                if (type == typeof(WechatConfig))
                {
                    json = SysInfo.Wechat as T;
                }
                if (type == typeof(EmailInfo))
                {
                    json = SysInfo.Email as T;
                }
                if (type == typeof(SMSInfo))
                {
                    json = SysInfo.SMS as T;
                }
            }

            return json;
        }

        private static Dictionary<string, Func<string>> _enviParams = new Dictionary<string, Func<string>>();

        /// <summary>
        ///     添加参数用于替换消息模板中的参数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="func"></param>
        public static void AddEnviParam(string key, Func<string> func)
        {
            // The first registration for a key wins; later ones are ignored. The stored provider
            // is invoked on each GetEnviParam call, so the value is always current.
            if (!_enviParams.ContainsKey(key))
            {
                _enviParams.Add(key, func);
            }
        }

        /// <summary>
        ///     获取所有的可替换项
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetEnviParam(string key)
        {
            if (_enviParams.TryGetValue(key, out Func<string> func) && func != null)
            {
                return func.Invoke();
            }
            return string.Empty;
        }
        /// <summary>
        ///     获取账户授权信息
        /// </summary>
        /// <param name="name">默认主账户</param>
        /// <returns></returns>
        public static IHawkerAuthorization GetHawkerAuthorization(string name = "hmb-main")
        {
            // The config must exist under a case-insensitive name, or this throws. An empty
            // authorization name is written back into the shared config as admin. The module is
            // reconfigured on every call, and the same instance goes to every kernel that names
            // it.
            var config = _kernelConfigs.FirstOrDefault(w => w.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? throw new Exception("找不到业务运行内核");

            using var dbFactory = new UnionDBFactory();
            using var rFactory = new RedisProviderFactory(Config.Redis);

            IHawkerAuthorization? autho = null;

            if (string.IsNullOrEmpty(config.Authriation))
            {
                config.Authriation = "admin";
            }

            if (_authorizations.ContainsKey(config.Authriation))
            {
                autho = _authorizations[config.Authriation];
            }
            else
            {
                throw new SELBETROException("不支持的授权模块，请检查配置信息", "Runtime");
            }

            autho.Configurate(rFactory, dbFactory);
            return autho;
        }

        private static int _id = 0;
        private static object _lock = new object();
        /// <summary>
        /// Returns 1, 2, 3 and so on; the lock keeps the increment and the read together, so two
        /// threads never get the same number.
        /// </summary>
        private static int nextId()
        {
            lock (_lock)
            {
                _id++;
                return _id;
            }
        }

        static KernelFactory _kernelFactory = null!;

        /// <summary>
        ///     业务工厂
        /// </summary>
        public static KernelFactory KernelFactory { get { return _kernelFactory; } }

        /// <summary>
        /// Builds only AutoStart kernels, in manifest order.
        /// </summary>
        public static void Start() 
        {
            foreach (var config in _kernelConfigs)
            {
                if (config.AutoStart)
                {
                    startKernel(config);
                }
            }
        }

        /// <summary>
        /// Returns a kernel already held under the name, matched case-insensitively. Otherwise the
        /// name must be in the manifest, and that kernel is built and started.
        /// </summary>
        public static Ikernel Run(string name = "hmb-main")
        {
            if (_kernels.TryGetValue(name, out var kernel))
            {
                return kernel;
            }
            else
            {
                var config = _kernelConfigs.FirstOrDefault(w => w.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) ?? throw new Exception("找不到业务运行内核");
                return startKernel(config);
            }
        }

        private static Ikernel startKernel(KernelConfig config)
        {

            // A Default kernel receives its services and the shared state machine and becomes
            // Injected. Only an Injected kernel is started and marked Running. A kernel in any
            // other state is returned untouched, and a null build result throws.
            var kernel = _kernelFactory.BuildKernel(config, _cts.Token);
            if (kernel != null)
            {
                //初始化所有数据库
                if (kernel.State == KernelState.Default)
                {
                    using var unoinDbFactory = new UnionDBFactory();
                    using var rFactory = new RedisProviderFactory(Config.Redis);
                    kernel.Cached = rFactory.Context;
                    kernel.ServiceFinder = new DefaultServiceFinder();
                    kernel.ServiceFinder.Configurate(rFactory, unoinDbFactory);
                    kernel.ComponentFinder = new DefaultComponentFinder();
                    kernel.ComponentFinder.Configurate(rFactory, unoinDbFactory);
                    kernel.MessageGarden = new MessageGarden();
                    kernel.MessageGarden.Configurate(new Core.Service.MessageService(rFactory, unoinDbFactory));

                    //获取授权模块
                    kernel.Authorization = GetHawkerAuthorization(config.Name);

                    kernel.SNGeneratoer = SNGeneratoer.Instance;
                    kernel.StateMachine = _stateMachine;
                    kernel.State = KernelState.Injected;
                }

                // 在IoC容器配置完成后启动
                if (kernel.State == KernelState.Injected)
                {
                    kernel.Startup(config, _cts.Token);
                    kernel.State = KernelState.Running;
                }

                return kernel;
            }
            throw new Exception("找不到业务运行内核");
        }
    }
}

/*
 * Resolves a StackExchange.Redis connection for a configuration set through Configuration, sharing
 * connections across every session in the process. Connections live in a static map keyed by the
 * configuration's connection string, so sessions with the same string get the same multiplexer.
 * Configuration must be called before Instance, and ClearConnection removes and closes a shared
 * connection so the next Instance read builds a new one.
 */
using System.Collections.Concurrent;
using StackExchange.Redis;
using DrabeNex.DccService.Framework.Utility;

namespace DrabeNex.DccService.Framework.Connector.RedisLite
{
    /// <summary>
    /// Redis会话类实现了基本的会话对象访问和会话切换
    /// 在一个切换了会话的时间轴里，不能有耗时操作来占据Busy属性
    /// 遵保姆标准：切换会话，访问数据并序列化成基本数据类，归还标准
    /// </summary>
    public class RedisSession
    {
        /// <summary>
        /// Values are Lazy so that, even if GetOrAdd runs its factory twice under contention, only
        /// the stored Lazy ever calls Connect. A connect failure is cached by Lazy and rethrown on
        /// every read until the entry is removed.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Lazy<ConnectionMultiplexer>> _connectionCache = new ConcurrentDictionary<string, Lazy<ConnectionMultiplexer>>();

        private RedisConfig _config;

        /// <summary>
        /// 获取或设置当前会话是否被占用
        /// 这个属性的作用是保证不会被其他对象释放掉
        /// </summary>
        public bool Busy { get; set; }

        /// <summary>
        /// 通过Configuration获取当前会话的实例对象
        /// </summary>
        public StackExchange.Redis.ConnectionMultiplexer Instance
        {
            get
            {
                if (_config == null)
                {
                    throw new InvalidOperationException("RedisSession 未配置。请先调用 Configuration()");
                }
                var key = GetConfigKey(_config);
                return _connectionCache.GetOrAdd(key, _ => CreateConnection(_config)).Value;
            }
        }

        /// <summary>
        /// 清除指定配置的连接缓存
        /// </summary>
        public static void ClearConnection(RedisConfig config)
        {
            var key = GetConfigKey(config);
            if (_connectionCache.TryRemove(key, out var lazyConnection))
            {
                if (lazyConnection.IsValueCreated)
                {
                    lazyConnection.Value?.Close();
                }
            }
        }

        /// <summary>
        /// 根据提供的种子配置，得到会话对象Redis DB
        /// </summary>
        /// <param name="config"></param>
        public void Configuration(RedisConfig config)
        {
            if (config == null)
            {
                throw new RedisException("配置Redis会话失败");
            }
            _config = config;
        }

        /// <summary>
        /// 创建连接
        /// </summary>
        private static Lazy<ConnectionMultiplexer> CreateConnection(RedisConfig config)
        {
            return new Lazy<ConnectionMultiplexer>(() =>
            {
                // Checked only when the connection is first created, so an empty host or a port of
                // 0 or less fails on the first Instance read, not in Configuration.
                if (string.IsNullOrWhiteSpace(config.Host) || config.Port <= 0)
                {
                    throw new RedisException("配置Redis会话失败");
                }

                var connection = ConnectionMultiplexer.Connect(config.ConnectionString);
                connection.ConnectionFailed += (sender, e) => { };
                connection.ConnectionRestored += (sender, e) => { };
                connection.ErrorMessage += (sender, e) => { };

                return connection;
            });
        }

        /// <summary>
        /// 获取配置的唯一键
        /// </summary>
        private static string GetConfigKey(RedisConfig config)
        {
            return config.ConnectionString;
        }
    }
}

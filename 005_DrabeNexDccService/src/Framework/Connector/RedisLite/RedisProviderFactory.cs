/*
 * Holds one Redis configuration and hands out a single cache context built from it on first use.
 * The constructors either take a ready configuration, optionally overriding its database number,
 * or assemble one from host, port, password and prefix. The Context property picks the backend
 * from the configuration flags and keeps that instance for every later read.
 */
using StackExchange.Redis;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Utility;

namespace DrabeNex.DccService.Framework.Connector.RedisLite
{
    /// <summary>
    /// 本类是一个Redis缓存数据库的访问类
    /// 通过创建类时传入连接字符串，类里面维持了一个会话，所以本类的使用最好为单例模式
    /// 或者可以统一维持本类的实例，保持集合里面与Redis进行处理对象的集合的一致性
    /// </summary>
    public class RedisProviderFactory : IDisposable
    {
        /// <summary>
        /// 访问的Redis数据库
        /// </summary>
        private RedisConfig _config;
        private ICached _context;

        /// <summary>
        /// 获取当前会话的配置信息
        /// </summary>
        public RedisConfig Config { get { return _config; } }

        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="config">连接对象</param>
        /// <param name="dbNum">可以传入已经提前设置好的RedisSession会话对象，如果是共享Redis会话时无需传入DbNum，如果是大量数据，可以选择独占Redis会话</param>
        public RedisProviderFactory(RedisConfig config, int dbNum = -1)
        {
            _config = config;
            // Only values of 0 or more override; the default -1 leaves the database number already
            // in the configuration unchanged.
            if (dbNum > -1)
            {
                //只有在共享会话或者独占会话的情况下手动指定数据库有效
                _config.DbNum = dbNum;
            }
        }

        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="host">地址</param>
        /// <param name="port">端口号</param>
        /// <param name="password">密码</param>
        /// <param name="prefix">前缀</param>
        /// <param name="dbNum">使用的会话位</param>
        public RedisProviderFactory(string host, int port, string password = "", string prefix = "", int dbNum = -1)
        {
            // Unlike the other constructor, dbNum is written as given, so the default -1 ends up
            // in the configuration.
            _config = new RedisConfig()
            {
                Host = host,
                Port = port,
                Password = password,
                Prefix = prefix,
                DbNum = dbNum
            };
        }

        public ICached Context
        {
            get
            {
                // Built once on first read and reused afterwards; MemoryCacheMode wins over
                // FallbackToMemory when both are set, and with neither flag set the context is
                // pure Redis.
                if (_context == null)
                {
                    if (_config.MemoryCacheMode)
                    {
                        // 内存缓存模式
                        _context = new MemoryCacheContextAdapter(_config);
                    }
                    else if (_config.FallbackToMemory)
                    {
                        // 混合缓存模式（默认）：先尝试 Redis，失败则回落到内存
                        _context = new HybridCacheAdapter(_config);
                    }
                    else
                    {
                        // 纯 Redis 模式
                        _context = new RedisContextAdapter(_config);
                    }
                }
                return _context;
            }
        }


        public int SessionPoolSize => 10;

        public void Dispose()
        {
        }
    }
}

/*
 * Builds database provider factories from named configurations and creates repositories bound to a
 * factory's context. CreateFactoryByConfig reads the named configuration, picks the MongoDB or
 * LiteDB factory by its DbType and configures it. Bind then creates T through its public
 * constructor that takes IDBContextAdapter, passing that factory's Context. KernelFactory lazily
 * holds the factory for the "kernel" configuration, and it is the only factory Dispose releases.
 */
using System.Collections.Concurrent;
using DrabeNex.DccService.Framework.Connector.DBLite.Cfg;

namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    public class UnionDBFactory : IDisposable
    {
        private static readonly ConcurrentDictionary<Type, object> _pool = new ConcurrentDictionary<Type, object>();
        public Lazy<IDbProviderFactory> KernelFactory = new Lazy<IDbProviderFactory>(()=> CreateFactoryByConfig("kernel"));

        public IDbProviderFactory CreateFactory(string configName = "kernel")
        {
            return CreateFactoryByConfig(configName);
        }

        private static IDbProviderFactory CreateFactoryByConfig(string configName)
        {
            var config = DBConfigManager.Current.GetConfig(configName);

            // Any DbType other than MongoDB or LiteDB throws NotSupportedException before any
            // factory is configured.
            IDbProviderFactory factory = config.DbType switch
            {
                DbType.MongoDB => new MongoDB.MongoDbProviderFactory(),
                DbType.LiteDB => new LiteDB.LiteDbProviderFactory(),
                _ => throw new NotSupportedException($"暂不支持的数据库类型: {config.DbType}。" +
                    $"当前支持: MongoDB, LiteDB。")
            };

            factory.Configurate(config);
            return factory;
        }

        public T Bind<T>(string factoryName = "kernel") where T : class
        {
            // Every call builds a new factory from configuration, and the overload below reads the
            // Lazy at once, so nothing is cached between calls.
            var fact = new Lazy<IDbProviderFactory>(() => { return this.CreateFactory(factoryName); });

            return this.Bind<T>(fact);
        }

        public T Bind<T>(Lazy<IDbProviderFactory> factoryLazy) where T : class
        {
            var types = new Type[] { typeof(Adapters.IDBContextAdapter) };
            // Context is read once and baked into the compiled expression as a constant, so the
            // created instance keeps that context.
            var p = System.Linq.Expressions.Expression.Constant(factoryLazy.Value.Context);
            var nt = System.Linq.Expressions.Expression.New(typeof(T).GetConstructor(types)
                ?? throw new InvalidOperationException($"类型 {typeof(T).Name} 必须有接受 IDBContextAdapter 的公开构造函数"), p);
            var func = System.Linq.Expressions.Expression.Lambda<Func<T>>(nt, new System.Linq.Expressions.ParameterExpression[] { });
            var handle = func.Compile();
            var result = handle();
            return result ?? default(T)!;
        }

        public void Dispose()
        {
            if (this.KernelFactory.IsValueCreated)
            {
                this.KernelFactory.Value.Dispose();
            }
        }
    }
}

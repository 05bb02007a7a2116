/*
 * Creates services on request: every service takes the kernel's cache and database factories in
 * its constructor.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;

namespace DrabeNex.DccService.Framework.Contracts
{
    public class DefaultServiceFinder : IServiceFinder
    {
        private RedisProviderFactory _redisFactory;
        private UnionDBFactory _dbFactory;

        public void Configurate(RedisProviderFactory redisFactory, UnionDBFactory dbFactory)
        {
            _redisFactory = redisFactory;
            _dbFactory = dbFactory;
        }

        public T GetService<T>() where T : class
        {
            return (T)Activator.CreateInstance(typeof(T), _redisFactory, _dbFactory)!;
        }
    }
}

/*
 * Service lookup configured with the Redis and union database factories; GetService accepts any
 * class type for T.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;

namespace DrabeNex.DccService.Framework.Contracts
{
    public interface IServiceFinder
    {
        void Configurate(RedisProviderFactory redisFactory, UnionDBFactory dbFactory);

        T GetService<T>() where T : class;
    }
}

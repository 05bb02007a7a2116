/*
 * Component lookup that is configured with a Redis factory and a union database factory. It
 * returns a T that implements IComponent and has a parameterless constructor.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;

namespace DrabeNex.DccService.Framework.Contracts
{
    public interface IComponentFinder
    {
        void Configurate(RedisProviderFactory redisFactory, UnionDBFactory dbFactory);

        T GetComponent<T>() where T : class, IComponent, new();
    }
}

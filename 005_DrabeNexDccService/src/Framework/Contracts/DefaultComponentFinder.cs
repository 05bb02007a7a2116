/*
 * Creates components on request, each configured from the site settings (Sys_Info).
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;

namespace DrabeNex.DccService.Framework.Contracts
{
    public class DefaultComponentFinder : IComponentFinder
    {
        /// <summary>
        /// This is intentionally empty, because components take their settings from
        /// OSRuntime.SysInfo instead of the factories.
        /// </summary>
        public void Configurate(RedisProviderFactory redisFactory, UnionDBFactory dbFactory)
        {
        }

        public T GetComponent<T>() where T : class, IComponent, new()
        {
            // Each call builds a fresh instance through the new() constraint, so no two calls
            // share a component. The instance is configured before it is returned.
            var component = new T();
            component.Configurate(OSRuntime.SysInfo);
            return component;
        }
    }
}

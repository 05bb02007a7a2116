/*
 * User states kept in the cache under USERSTATE_<userId>, as a list; Take returns the list and
 * removes it, so each state is handed over once.
 */
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Contracts.Generic;

namespace DrabeNex.DccService.Framework.Kernel
{
    public class StateMachine : IUserStateMachine
    {
        private RedisProviderFactory _factory;

        public void Configurate(RedisConfig config)
        {
            _factory = new RedisProviderFactory(config);
        }

        public List<UserState> Take(string userId)
        {
            var key = "USERSTATE_" + userId;
            var states = _factory.Context.ListRange<UserState>(key) ?? new List<UserState>();
            _factory.Context.KeyDelete(key);
            return states;
        }
    }
}

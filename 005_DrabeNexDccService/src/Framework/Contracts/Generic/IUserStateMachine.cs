/*
 * Per-user states that modules leave for a user; Take hands them over and clears them.
 */
using DrabeNex.DccService.Framework.Connector.RedisLite;

namespace DrabeNex.DccService.Framework.Contracts.Generic
{
    public interface IUserStateMachine
    {
        void Configurate(RedisConfig config);

        List<UserState> Take(string userId);
    }
}

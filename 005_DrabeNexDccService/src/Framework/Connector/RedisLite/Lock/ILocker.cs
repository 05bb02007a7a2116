/*
 * Contract to run a one-argument action under a lock described by a LockerConfig.
 */
using System;

namespace DrabeNex.DccService.Framework.Connector.RedisLite.Lock
{
    public interface ILocker
    {
        void LockOperation<Tin1>(Action<Tin1> operationFunction, Tin1 arg1, LockerConfig lockConfig);
    }
}

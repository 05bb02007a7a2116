/*
 * Serial-number generator: Next returns the next number for a type given as a string or a
 * BaseSNType, with optional entities, and AddGenerator registers an ISNSeed.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using ZalvaRia.OV.Framework.Generatoers;

namespace DrabeNex.DccService.Framework.Contracts
{
    public interface IGeneratoer
    {
        string Next(string snType, params EntityBase[] entities);

        string Next(BaseSNType snType, params EntityBase[] entities);

        void AddGenerator(string key, ISNSeed seed);
    }
}

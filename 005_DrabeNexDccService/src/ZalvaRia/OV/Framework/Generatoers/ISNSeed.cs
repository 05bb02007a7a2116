/*
 * A serial-number seed: Next makes the next number of its type, optionally from the entities the
 * number is for.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;

namespace ZalvaRia.OV.Framework.Generatoers
{
    public interface ISNSeed
    {
        string Next(params EntityBase[] entities);
    }
}

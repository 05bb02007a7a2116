/*
 * A request to the local update helper (the "hget" named pipe), sent as one JSON line.
 */
namespace DrabeNex.DccService.Framework.Contracts.HGet
{
    public class HGetProtocal
    {
        public string Cmd { get; set; } = "";

        public string Code { get; set; } = "";
    }
}

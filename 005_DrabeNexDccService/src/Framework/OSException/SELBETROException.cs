/*
 * A runtime error raised by the framework, naming the module it came from.
 */
namespace DrabeNex.DccService.Framework.OSException
{
    public class SELBETROException : Exception
    {
        public SELBETROException(string message, string module) : base(message)
        {
            Module = module;
        }

        public string Module { get; }
    }
}

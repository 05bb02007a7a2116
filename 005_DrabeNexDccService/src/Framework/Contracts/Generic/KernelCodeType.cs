/*
 * The code a kernel runs: a script engine kernel or a .NET assembly provider.
 */
namespace DrabeNex.DccService.Framework.Contracts.Generic
{
    public enum KernelCodeType
    {
        Javascript = 0,
        Assembly = 1,
        Python = 2
    }
}

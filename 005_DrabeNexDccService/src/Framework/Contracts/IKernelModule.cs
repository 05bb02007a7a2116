/*
 * Contract for a module that exposes an Ikernel through Kernel.
 */
namespace DrabeNex.DccService.Framework.Contracts
{
    public interface IKernelModule
    {
        Ikernel Kernel { get; }
    }
}

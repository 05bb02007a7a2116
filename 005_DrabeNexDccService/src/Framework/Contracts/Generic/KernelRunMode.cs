/*
 * SingleTon kernels are built once and cached by name; Transient ones are built on every run.
 */
namespace DrabeNex.DccService.Framework.Contracts.Generic
{
    public enum KernelRunMode
    {
        SingleTon = 0,
        Transient = 1
    }
}

/*
 * Prepares the scripts a VM agent works from, before the VM process starts.
 */
using DrabeNex.DccService.Framework.Contracts;

namespace DrabeNex.DccService.Framework.Kernel.VMManager
{
    public interface IVMScriptBuilder
    {
        void Configurate(string kernelName, VMConfig config);

        void Build();
    }
}

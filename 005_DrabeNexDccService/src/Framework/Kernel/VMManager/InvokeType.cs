/*
 * How the kernel reaches a VM (the value of VMConfig.Type).
 */
namespace DrabeNex.DccService.Framework.Kernel.VMManager
{
    public enum InvokeType
    {
        LocalProcessAsTcpServer = 0,
        LocalProcessAsNamePiple = 1,
        RemoteProcessAsRestCall = 2,
        Inner = 3
    }
}

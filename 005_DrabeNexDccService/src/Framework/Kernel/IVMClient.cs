/*
 * A channel to a VM agent process (named pipe or TCP): connect with the VM's token, send bytes, and
 * receive bytes through OnMessageRecieve.
 */
namespace DrabeNex.DccService.Framework.Kernel
{
    public delegate void MessageRecieve(DateTime time, byte[] data);

    public interface IVMClient
    {
        string Id { get; }
        DateTime CreateTime { get; }
        string KernelName { get; }

        void Connect(string token, bool ssl);

        void SendMessage(byte[] data);

        event MessageRecieve OnMessageRecieve;
    }
}

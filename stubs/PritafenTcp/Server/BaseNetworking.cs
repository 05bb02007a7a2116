// Stand-in for the outside TCP library used by the job agent (001) and the service (005), written
// from their callers. Server-root base namespaces, as 001 (VMService.cs) imports them.
namespace DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Enums
{
    public enum ConnectionEventType
    {
        Connected,
        Disconnect,
    }

    public enum MessageEventType
    {
        Sent,
        Receive,
    }
}

namespace DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Server.Events.Args
{
    public enum ServerEventType
    {
        Start,
        Stop,
    }

    public class ServerEventArgs : EventArgs
    {
        public ServerEventType ServerEventType { get; init; }
    }
}

namespace DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Server.Services
{
    /// <summary>Checks the token a client sends as its first frame and maps it to a user id.</summary>
    public interface IUserService<T>
    {
        Task<T> GetIdAsync(byte[] token, CancellationToken cancellationToken = default);

        Task<bool> IsValidTokenAsync(byte[] token, CancellationToken cancellationToken = default);
    }
}

namespace DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Utilities
{
    public static class Statics
    {
        /// <summary>True when both arrays hold the same bytes in the same order (two nulls are equal).</summary>
        public static bool ByteArrayEquals(byte[]? first, byte[]? second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }

            return first.AsSpan().SequenceEqual(second);
        }
    }
}

namespace DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Encryption
{
    // 001 only imports this namespace and uses nothing from it; this marker makes the namespace exist.
    internal static class EncryptionNamespaceMarker
    {
    }
}

namespace DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Events
{
    // 001 only imports this namespace and uses nothing from it; this marker makes the namespace exist.
    internal static class EventsNamespaceMarker
    {
    }
}

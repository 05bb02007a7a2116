// Stand-in for the outside TCP library used by the job agent (001) and the service (005), written
// from their callers. Event arguments of TcpNETServerAuth<T>, as 001 reads them.
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Enums;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpServer.Models;

namespace DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpServer.Events.Args;

public class TcpMessageServerAuthEventArgs<T> : EventArgs
{
    public MessageEventType MessageEventType { get; init; }
    /// <summary>The frame as UTF-8 text (without the end-of-line).</summary>
    public string? Message { get; init; }
    /// <summary>The frame bytes (without the end-of-line).</summary>
    public byte[] Bytes { get; init; } = [];
    public IdentityTcpServer<T> Connection { get; init; } = null!;
}

public class TcpConnectionServerAuthEventArgs<T> : EventArgs
{
    public ConnectionEventType ConnectionEventType { get; init; }
    public IdentityTcpServer<T> Connection { get; init; } = null!;
}

public class TcpErrorServerAuthEventArgs<T> : EventArgs
{
    public string Message { get; init; } = string.Empty;
    public Exception? Exception { get; init; }
    public IdentityTcpServer<T>? Connection { get; init; }
}

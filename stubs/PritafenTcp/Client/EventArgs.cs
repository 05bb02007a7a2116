// Stand-in for the outside TCP library used by the job agent (001) and the service (005), written
// from their callers. Event arguments of TcpNETClient, as 005 reads them.
using DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpBase.Networking.Enums;
using DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpClient.Models;

namespace DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpClient.Events.Args;

public class TcpConnectionClientEventArgs : EventArgs
{
    public ConnectionEventType ConnectionEventType { get; init; }
    public ConnectionTcpClient? Connection { get; init; }
}

public class TcpMessageClientEventArgs : EventArgs
{
    public MessageEventType MessageEventType { get; init; }
    /// <summary>The frame as UTF-8 text (without the end-of-line).</summary>
    public string? Message { get; init; }
    /// <summary>The frame bytes (without the end-of-line).</summary>
    public byte[] Bytes { get; init; } = [];
    public ConnectionTcpClient? Connection { get; init; }
}

public class TcpErrorClientEventArgs : EventArgs
{
    public string Message { get; init; } = string.Empty;
    public Exception? Exception { get; init; }
    public ConnectionTcpClient? Connection { get; init; }
}

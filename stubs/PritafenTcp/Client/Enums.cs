// Stand-in for the outside TCP library used by the job agent (001) and the service (005), written
// from their callers. Client-root copy of the event enums, as 005 (VMTcpClient) imports them.
namespace DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpBase.Networking.Enums;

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

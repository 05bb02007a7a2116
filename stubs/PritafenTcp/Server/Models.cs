// Stand-in for the outside TCP library used by the job agent (001) and the service (005), written
// from their callers. Server parameters (001 passes all eight positionally) and the per-client
// connection object 001 enumerates (ConnectionId, TcpClient).
using System.Net.Sockets;

namespace DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpServer.Models;

public class ParamsTcpServerAuth
{
    public ParamsTcpServerAuth(int port, string endOfLineCharacters, string connectionSuccessString,
        string connectionUnauthorizedString, bool onlyEmitBytes, int pingIntervalSec, string pingCharacters,
        string pongCharacters)
    {
        if (string.IsNullOrEmpty(endOfLineCharacters))
        {
            throw new ArgumentException("The end-of-line string must not be empty.", nameof(endOfLineCharacters));
        }

        Port = port;
        EndOfLineCharacters = endOfLineCharacters;
        ConnectionSuccessString = connectionSuccessString;
        ConnectionUnauthorizedString = connectionUnauthorizedString;
        PingIntervalSec = pingIntervalSec;
        PingCharacters = pingCharacters;
        PongCharacters = pongCharacters;
    }

    public int Port { get; }
    public string EndOfLineCharacters { get; }
    /// <summary>Sent to a client whose token frame passed IUserService.IsValidTokenAsync.</summary>
    public string ConnectionSuccessString { get; }
    /// <summary>Sent to a client whose token frame failed; the connection is then closed.</summary>
    public string ConnectionUnauthorizedString { get; }
    /// <summary>Above 0: every this many seconds each client gets PingCharacters and must answer PongCharacters before the next ping, or it is dropped.</summary>
    public int PingIntervalSec { get; }
    public string PingCharacters { get; }
    public string PongCharacters { get; }
}

public class IdentityTcpServer<T>
{
    private int _awaitingPong;

    internal IdentityTcpServer(TcpClient tcpClient, Stream stream)
    {
        TcpClient = tcpClient;
        Stream = stream;
    }

    public string ConnectionId { get; } = Guid.NewGuid().ToString();
    public TcpClient TcpClient { get; }

    internal Stream Stream { get; }
    internal SemaphoreSlim WriteLock { get; } = new(1, 1);

    internal bool AwaitingPong
    {
        get => Volatile.Read(ref _awaitingPong) != 0;
        set => Volatile.Write(ref _awaitingPong, value ? 1 : 0);
    }
}

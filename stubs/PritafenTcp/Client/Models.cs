// Stand-in for the outside TCP library used by the job agent (001) and the service (005), written
// from their callers. Client parameters (005 passes all eleven positionally) and the connection
// object whose TcpClient 005 checks for Connected.
using System.Net.Sockets;

namespace DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpClient.Models;

public class ParamsTcpClient
{
    public ParamsTcpClient(string host, int port, string endOfLineCharacters, string token, bool isSSL,
        bool onlyEmitBytes, bool usePingPong, string pingCharacters, string pongCharacters,
        bool useDisconnectBytes, byte[]? disconnectBytes)
    {
        if (string.IsNullOrEmpty(endOfLineCharacters))
        {
            throw new ArgumentException("The end-of-line string must not be empty.", nameof(endOfLineCharacters));
        }

        Host = host;
        Port = port;
        EndOfLineCharacters = endOfLineCharacters;
        Token = token;
        IsSSL = isSSL;
        UsePingPong = usePingPong;
        PingCharacters = pingCharacters;
        PongCharacters = pongCharacters;
    }

    public string Host { get; }
    public int Port { get; }
    public string EndOfLineCharacters { get; }
    /// <summary>Sent as the first frame after connecting; the server authenticates it.</summary>
    public string Token { get; }
    /// <summary>When true the stream is wrapped in TLS (SslStream, default certificate validation).</summary>
    public bool IsSSL { get; }
    /// <summary>When true a received frame equal to PingCharacters is answered with PongCharacters and not raised.</summary>
    public bool UsePingPong { get; }
    public string PingCharacters { get; }
    public string PongCharacters { get; }
}

public class ConnectionTcpClient
{
    internal ConnectionTcpClient(TcpClient tcpClient, Stream stream)
    {
        TcpClient = tcpClient;
        Stream = stream;
    }

    public string ConnectionId { get; } = Guid.NewGuid().ToString();
    public TcpClient TcpClient { get; }
    internal Stream Stream { get; }
    internal SemaphoreSlim WriteLock { get; } = new(1, 1);
}

// Stand-in for the outside TCP library used by the job agent (001) and the service (005), written
// from their callers. The token-checked server 001's TcpVMService runs: each client's first frame
// (cut at the end-of-line string) is its token; accepted clients get the success string and are
// tracked, refused ones get the unauthorized string and are closed. Later frames are raised as
// messages; a ping/pong heartbeat drops clients that stop answering. The server stops when the
// token given to StartAsync is cancelled (001's only stop signal).
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Enums;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Server.Events.Args;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Server.Services;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpServer.Events.Args;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpServer.Models;
using PritafenTcp.Internal;

namespace DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpServer;

public interface ITcpNETServerAuth<T>
{
    event EventHandler<TcpMessageServerAuthEventArgs<T>>? MessageEvent;
    event EventHandler<ServerEventArgs>? ServerEvent;
    event EventHandler<TcpConnectionServerAuthEventArgs<T>>? ConnectionEvent;
    event EventHandler<TcpErrorServerAuthEventArgs<T>>? ErrorEvent;

    /// <summary>Number of authorized, still-open connections.</summary>
    int ConnectionCount { get; }

    /// <summary>Snapshot of the authorized, still-open connections.</summary>
    IEnumerable<IdentityTcpServer<T>> Connections { get; }

    bool IsServerRunning { get; }

    Task StartAsync(CancellationToken cancellationToken = default);

    Task SendToConnectionAsync(string message, IdentityTcpServer<T> connection);
}

public class TcpNETServerAuth<T> : ITcpNETServerAuth<T>
{
    private readonly ParamsTcpServerAuth _parameters;
    private readonly IUserService<T> _userService;
    private readonly byte[] _eol;
    private readonly ConcurrentDictionary<string, IdentityTcpServer<T>> _connections = new();
    private readonly object _stateLock = new();
    private TcpListener? _listener;
    private CancellationTokenSource? _runCts;
    private volatile bool _isServerRunning;

    public TcpNETServerAuth(ParamsTcpServerAuth parameters, IUserService<T> userService)
    {
        _parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
        _userService = userService ?? throw new ArgumentNullException(nameof(userService));
        _eol = Encoding.UTF8.GetBytes(parameters.EndOfLineCharacters);
    }

    public event EventHandler<TcpMessageServerAuthEventArgs<T>>? MessageEvent;
    public event EventHandler<ServerEventArgs>? ServerEvent;
    public event EventHandler<TcpConnectionServerAuthEventArgs<T>>? ConnectionEvent;
    public event EventHandler<TcpErrorServerAuthEventArgs<T>>? ErrorEvent;

    public int ConnectionCount => _connections.Count;

    public IEnumerable<IdentityTcpServer<T>> Connections => _connections.Values.ToArray();

    public bool IsServerRunning => _isServerRunning;

    /// <summary>
    /// Starts listening and returns once the port is bound (a bind failure throws); accepting,
    /// reading and pinging run in the background until cancellationToken is cancelled.
    /// Listens on IPAddress.Loopback only: the agent is started by 005 on the same machine
    /// (InvokeType LocalProcessAsTcpServer) and 005 connects to config.IP, which therefore has to be
    /// 127.0.0.1 or localhost. Nothing in the callers needs the port reachable from other hosts.
    /// </summary>
    public Task StartAsync(CancellationToken cancellationToken = default)
    {
        TcpListener listener;
        CancellationTokenSource runCts;
        lock (_stateLock)
        {
            if (_isServerRunning || cancellationToken.IsCancellationRequested)
            {
                return Task.CompletedTask;
            }

            listener = new TcpListener(IPAddress.Loopback, _parameters.Port);
            listener.Start();
            runCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            _listener = listener;
            _runCts = runCts;
            _isServerRunning = true;
        }

        Raise(ServerEvent, new ServerEventArgs { ServerEventType = ServerEventType.Start });

        _ = Task.Run(() => AcceptLoopAsync(listener, runCts.Token));
        if (_parameters.PingIntervalSec > 0)
        {
            _ = Task.Run(() => PingLoopAsync(runCts.Token));
        }

        runCts.Token.Register(Stop);
        return Task.CompletedTask;
    }

    /// <summary>Sends message followed by the end-of-line string; raises MessageEvent(Sent) when written. Failures go to ErrorEvent.</summary>
    public async Task SendToConnectionAsync(string message, IdentityTcpServer<T> connection)
    {
        var bytes = Encoding.UTF8.GetBytes(message ?? string.Empty);
        try
        {
            await WriteFrameAsync(connection, bytes, CancellationToken.None).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            RaiseError($"Sending to {connection?.ConnectionId} failed: {ex.Message}", ex, connection);
            return;
        }

        Raise(MessageEvent, new TcpMessageServerAuthEventArgs<T>
        {
            MessageEventType = MessageEventType.Sent,
            Message = message,
            Bytes = bytes,
            Connection = connection,
        });
    }

    private void Stop()
    {
        lock (_stateLock)
        {
            if (!_isServerRunning)
            {
                return;
            }

            _isServerRunning = false;
            _listener?.Stop();
            _listener = null;
        }

        foreach (var connection in _connections.Values)
        {
            CloseSocket(connection);
        }

        Raise(ServerEvent, new ServerEventArgs { ServerEventType = ServerEventType.Stop });
    }

    private async Task AcceptLoopAsync(TcpListener listener, CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            TcpClient tcpClient;
            try
            {
                tcpClient = await listener.AcceptTcpClientAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception) when (cancellationToken.IsCancellationRequested)
            {
                break;
            }
            catch (ObjectDisposedException)
            {
                break;
            }
            catch (Exception ex)
            {
                RaiseError($"Accepting a client failed: {ex.Message}", ex, null);
                continue;
            }

            _ = Task.Run(() => HandleClientAsync(tcpClient, cancellationToken));
        }
    }

    private async Task HandleClientAsync(TcpClient tcpClient, CancellationToken cancellationToken)
    {
        var connection = new IdentityTcpServer<T>(tcpClient, tcpClient.GetStream());
        var authorized = false;
        var splitter = new FrameSplitter(_eol);
        var buffer = new byte[8192];
        try
        {
            while (true)
            {
                var read = await connection.Stream.ReadAsync(buffer, cancellationToken).ConfigureAwait(false);
                if (read == 0)
                {
                    break;
                }

                foreach (var frame in splitter.Push(buffer.AsSpan(0, read)))
                {
                    if (authorized)
                    {
                        HandleFrame(connection, frame);
                        continue;
                    }

                    if (!await _userService.IsValidTokenAsync(frame, cancellationToken).ConfigureAwait(false))
                    {
                        await RefuseAsync(connection, cancellationToken).ConfigureAwait(false);
                        return;
                    }

                    await WriteFrameAsync(connection, Encoding.UTF8.GetBytes(_parameters.ConnectionSuccessString ?? string.Empty),
                        cancellationToken).ConfigureAwait(false);
                    _connections[connection.ConnectionId] = connection;
                    authorized = true;
                    Raise(ConnectionEvent, new TcpConnectionServerAuthEventArgs<T>
                    {
                        ConnectionEventType = ConnectionEventType.Connected,
                        Connection = connection,
                    });
                }
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException or OperationCanceledException)
        {
            // Reset by the client, dropped by the heartbeat, or the server stopped: a disconnect.
        }
        catch (Exception ex)
        {
            RaiseError($"Connection {connection.ConnectionId} failed: {ex.Message}", ex, connection);
        }
        finally
        {
            CloseSocket(connection);
            if (_connections.TryRemove(connection.ConnectionId, out _))
            {
                Raise(ConnectionEvent, new TcpConnectionServerAuthEventArgs<T>
                {
                    ConnectionEventType = ConnectionEventType.Disconnect,
                    Connection = connection,
                });
            }
        }
    }

    private void HandleFrame(IdentityTcpServer<T> connection, byte[] frame)
    {
        if (_parameters.PingIntervalSec > 0 && Encoding.UTF8.GetString(frame) == _parameters.PongCharacters)
        {
            connection.AwaitingPong = false;
            return;
        }

        Raise(MessageEvent, new TcpMessageServerAuthEventArgs<T>
        {
            MessageEventType = MessageEventType.Receive,
            Message = Encoding.UTF8.GetString(frame),
            Bytes = frame,
            Connection = connection,
        });
    }

    /// <summary>
    /// Sends the unauthorized string, then half-closes and waits briefly for the client to close,
    /// so the reply is not lost to a reset caused by closing with unread input.
    /// </summary>
    private async Task RefuseAsync(IdentityTcpServer<T> connection, CancellationToken cancellationToken)
    {
        await WriteFrameAsync(connection, Encoding.UTF8.GetBytes(_parameters.ConnectionUnauthorizedString ?? string.Empty),
            cancellationToken).ConfigureAwait(false);
        connection.TcpClient.Client.Shutdown(SocketShutdown.Send);
        using var drainCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        drainCts.CancelAfter(TimeSpan.FromSeconds(2));
        var buffer = new byte[1024];
        while (await connection.Stream.ReadAsync(buffer, drainCts.Token).ConfigureAwait(false) > 0)
        {
        }
    }

    private async Task PingLoopAsync(CancellationToken cancellationToken)
    {
        var ping = Encoding.UTF8.GetBytes(_parameters.PingCharacters ?? string.Empty);
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(_parameters.PingIntervalSec));
        try
        {
            while (await timer.WaitForNextTickAsync(cancellationToken).ConfigureAwait(false))
            {
                foreach (var connection in _connections.Values)
                {
                    if (connection.AwaitingPong)
                    {
                        RaiseError($"Connection {connection.ConnectionId} did not answer the last ping and is closed.", null, connection);
                        CloseSocket(connection);
                        continue;
                    }

                    connection.AwaitingPong = true;
                    try
                    {
                        await WriteFrameAsync(connection, ping, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
                    {
                        RaiseError($"Pinging {connection.ConnectionId} failed: {ex.Message}", ex, connection);
                    }
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Server stopped.
        }
    }

    private static async Task WriteFrameAsync(IdentityTcpServer<T> connection, byte[] payload, byte[] eol, CancellationToken cancellationToken)
    {
        var frame = FrameSplitter.Frame(payload, eol);
        await connection.WriteLock.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            await connection.Stream.WriteAsync(frame, cancellationToken).ConfigureAwait(false);
            await connection.Stream.FlushAsync(cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            connection.WriteLock.Release();
        }
    }

    private Task WriteFrameAsync(IdentityTcpServer<T> connection, byte[] payload, CancellationToken cancellationToken) =>
        WriteFrameAsync(connection, payload, _eol, cancellationToken);

    /// <summary>Closes the socket; the connection's read loop then ends and removes it (raising Disconnect).</summary>
    private static void CloseSocket(IdentityTcpServer<T> connection)
    {
        try
        {
            connection.Stream.Dispose();
        }
        catch (Exception)
        {
            // Already closed.
        }

        connection.TcpClient.Dispose();
    }

    private void RaiseError(string message, Exception? exception, IdentityTcpServer<T>? connection)
    {
        try
        {
            ErrorEvent?.Invoke(this, new TcpErrorServerAuthEventArgs<T> { Message = message, Exception = exception, Connection = connection });
        }
        catch (Exception)
        {
            // A failing error handler has nowhere left to report to.
        }
    }

    private void Raise<TArgs>(EventHandler<TArgs>? handler, TArgs args)
    {
        try
        {
            handler?.Invoke(this, args);
        }
        catch (Exception ex)
        {
            RaiseError($"An event handler threw: {ex.Message}", ex, null);
        }
    }
}

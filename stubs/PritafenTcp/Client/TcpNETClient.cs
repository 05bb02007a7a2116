// Stand-in for the outside TCP library used by the job agent (001) and the service (005), written
// from their callers. The client 005's VMTcpClient uses to reach a job agent: connect, present the
// token as the first frame, then exchange frames cut at the end-of-line string, answering the
// server's pings. Public methods do not throw; failures are reported through ErrorEvent (005 calls
// SendAsync from an async void method and ConnectAsync from an unobserved task).
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpBase.Networking.Enums;
using DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpClient.Events.Args;
using DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpClient.Models;
using PritafenTcp.Internal;

namespace DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpClient;

public interface ITcpNETClient : IDisposable
{
    event EventHandler<TcpConnectionClientEventArgs>? ConnectionEvent;
    event EventHandler<TcpMessageClientEventArgs>? MessageEvent;
    event EventHandler<TcpErrorClientEventArgs>? ErrorEvent;

    /// <summary>The open connection, or null before connecting and after a disconnect.</summary>
    ConnectionTcpClient? Connection { get; }

    Task ConnectAsync();

    Task SendAsync(byte[] data, CancellationToken cancellationToken = default);
}

public class TcpNETClient : ITcpNETClient
{
    private readonly ParamsTcpClient _parameters;
    private readonly byte[] _eol;
    private readonly SemaphoreSlim _connectLock = new(1, 1);
    private readonly CancellationTokenSource _disposeCts = new();
    private ConnectionTcpClient? _connection;
    private int _disposed;

    public TcpNETClient(ParamsTcpClient parameters)
    {
        _parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
        _eol = Encoding.UTF8.GetBytes(parameters.EndOfLineCharacters);
    }

    public event EventHandler<TcpConnectionClientEventArgs>? ConnectionEvent;
    public event EventHandler<TcpMessageClientEventArgs>? MessageEvent;
    public event EventHandler<TcpErrorClientEventArgs>? ErrorEvent;

    public ConnectionTcpClient? Connection => Volatile.Read(ref _connection);

    /// <summary>
    /// Opens the connection unless one is already open. The token frame is written before the
    /// connection is published and Connected is raised, so nothing sent by a caller can arrive at the
    /// server ahead of the token. Then a background loop reads frames until the connection ends.
    /// </summary>
    public async Task ConnectAsync()
    {
        if (Volatile.Read(ref _disposed) != 0)
        {
            RaiseError("The client is disposed.", null, null);
            return;
        }

        try
        {
            await _connectLock.WaitAsync(_disposeCts.Token).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        ConnectionTcpClient connection;
        try
        {
            if (Connection?.TcpClient.Connected == true)
            {
                return;
            }

            var tcpClient = new TcpClient();
            try
            {
                await tcpClient.ConnectAsync(_parameters.Host, _parameters.Port, _disposeCts.Token).ConfigureAwait(false);
                Stream stream = tcpClient.GetStream();
                if (_parameters.IsSSL)
                {
                    var sslStream = new SslStream(stream, leaveInnerStreamOpen: false);
                    await sslStream.AuthenticateAsClientAsync(
                        new SslClientAuthenticationOptions { TargetHost = _parameters.Host }, _disposeCts.Token).ConfigureAwait(false);
                    stream = sslStream;
                }

                connection = new ConnectionTcpClient(tcpClient, stream);
                var tokenFrame = FrameSplitter.Frame(Encoding.UTF8.GetBytes(_parameters.Token ?? string.Empty), _eol);
                await stream.WriteAsync(tokenFrame, _disposeCts.Token).ConfigureAwait(false);
                await stream.FlushAsync(_disposeCts.Token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                tcpClient.Dispose();
                if (Volatile.Read(ref _disposed) == 0)
                {
                    RaiseError($"Connecting to {_parameters.Host}:{_parameters.Port} failed: {ex.Message}", ex, null);
                }

                return;
            }

            Volatile.Write(ref _connection, connection);
        }
        finally
        {
            _connectLock.Release();
        }

        if (Volatile.Read(ref _disposed) != 0)
        {
            CloseConnection(connection);
            return;
        }

        Raise(ConnectionEvent, new TcpConnectionClientEventArgs
        {
            ConnectionEventType = ConnectionEventType.Connected,
            Connection = connection,
        });

        _ = Task.Run(() => ReadLoopAsync(connection));
    }

    /// <summary>Sends data followed by the end-of-line string; raises MessageEvent(Sent) when written.</summary>
    public async Task SendAsync(byte[] data, CancellationToken cancellationToken = default)
    {
        var connection = Connection;
        if (connection == null || Volatile.Read(ref _disposed) != 0)
        {
            RaiseError("Cannot send: the client is not connected.", null, null);
            return;
        }

        try
        {
            await WriteFrameAsync(connection, data ?? [], cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            RaiseError($"Sending failed: {ex.Message}", ex, connection);
            return;
        }

        Raise(MessageEvent, new TcpMessageClientEventArgs
        {
            MessageEventType = MessageEventType.Sent,
            Message = Encoding.UTF8.GetString(data ?? []),
            Bytes = data ?? [],
            Connection = connection,
        });
    }

    /// <summary>Closes the connection (raising Disconnect if one was open); the client cannot connect again.</summary>
    public void Dispose()
    {
        if (Interlocked.Exchange(ref _disposed, 1) != 0)
        {
            return;
        }

        var connection = Connection;
        _disposeCts.Cancel();
        if (connection != null)
        {
            CloseConnection(connection);
        }

        GC.SuppressFinalize(this);
    }

    private async Task ReadLoopAsync(ConnectionTcpClient connection)
    {
        var splitter = new FrameSplitter(_eol);
        var buffer = new byte[8192];
        try
        {
            while (true)
            {
                var read = await connection.Stream.ReadAsync(buffer, _disposeCts.Token).ConfigureAwait(false);
                if (read == 0)
                {
                    break;
                }

                foreach (var frame in splitter.Push(buffer.AsSpan(0, read)))
                {
                    await HandleFrameAsync(connection, frame).ConfigureAwait(false);
                }
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException or OperationCanceledException)
        {
            // The connection was reset or closed locally: handled as a disconnect below.
        }
        catch (Exception ex)
        {
            RaiseError($"Receiving failed: {ex.Message}", ex, connection);
        }

        CloseConnection(connection);
    }

    private async Task HandleFrameAsync(ConnectionTcpClient connection, byte[] frame)
    {
        if (_parameters.UsePingPong && Encoding.UTF8.GetString(frame) == _parameters.PingCharacters)
        {
            try
            {
                await WriteFrameAsync(connection, Encoding.UTF8.GetBytes(_parameters.PongCharacters ?? string.Empty), _disposeCts.Token)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                RaiseError($"Answering ping failed: {ex.Message}", ex, connection);
            }

            return;
        }

        Raise(MessageEvent, new TcpMessageClientEventArgs
        {
            MessageEventType = MessageEventType.Receive,
            Message = Encoding.UTF8.GetString(frame),
            Bytes = frame,
            Connection = connection,
        });
    }

    private async Task WriteFrameAsync(ConnectionTcpClient connection, byte[] payload, CancellationToken cancellationToken)
    {
        var frame = FrameSplitter.Frame(payload, _eol);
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

    /// <summary>Closes the socket; only the call that retires the current connection raises Disconnect.</summary>
    private void CloseConnection(ConnectionTcpClient connection)
    {
        var wasCurrent = Interlocked.CompareExchange(ref _connection, null, connection) == connection;
        try
        {
            connection.Stream.Dispose();
        }
        catch (Exception)
        {
            // Already closed.
        }

        connection.TcpClient.Dispose();

        if (wasCurrent)
        {
            Raise(ConnectionEvent, new TcpConnectionClientEventArgs
            {
                ConnectionEventType = ConnectionEventType.Disconnect,
                Connection = connection,
            });
        }
    }

    private void RaiseError(string message, Exception? exception, ConnectionTcpClient? connection)
    {
        try
        {
            ErrorEvent?.Invoke(this, new TcpErrorClientEventArgs { Message = message, Exception = exception, Connection = connection });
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

/*
 * Two hosted services let a controlling process reach the agent: one over a named pipe carrying
 * Base64 text lines, and one over a token-checked TCP server whose events go to the log. The host
 * drives each service through StartAsync and StopAsync. Each service has a SendMessage that pushes
 * bytes outward. The pipe service runs a background loop that waits for a client and reads its lines
 * until it disconnects. The TCP service passes token checks to MockUserService.
 */
using DrabeNex.DccCore.Logs;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Encryption;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Events;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Server.Services;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Utilities;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpServer;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpServer.Events.Args;
using DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpServer.Models;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Text;

namespace DrabeNex.DccJobAgent.VMServices;

public class NamePipeVMService : IHostedService
{
    /// <summary>
    /// This one instance is shared by the read loop and SendMessage, and it accepts only one client
    /// connection at a time.
    /// </summary>
    private NamedPipeServerStream _server;
    private readonly CancellationTokenSource _cts = new();
    private Task _task;

    public NamePipeVMService(string namePipe)
    {
        _server = new NamedPipeServerStream(namePipe, PipeDirection.InOut);
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        // The loop runs on a thread-pool task, so StartAsync returns at once and host startup is
        // not held up by WaitForConnection, which blocks until a client connects.
        _task = Task.Run(async () =>
        {
            while (!_cts.IsCancellationRequested)
            {
                LogHelper.WriteInfoLine($"等待客户端连接...", "");
                _server.WaitForConnection(); // 等待客户端连接
                LogHelper.WriteInfoLine($"客户端已连接，正在处理客户端请求...", "");
                // The reader leaves the pipe open, and lines are read until the client disconnects.
                using StreamReader reader = new StreamReader(_server, leaveOpen: true); // 读取客户端消息
                string message;
                while ((message = await reader.ReadLineAsync()) != null)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        // Every line must be valid Base64; any other line is logged and passed
                        // over, and the loop reads on.
                        try
                        {
                            byte[] binnary = Convert.FromBase64String(message);
                        }
                        catch (FormatException)
                        {
                            LogHelper.WriteErrorLine($"客户端消息不是Base64：{message}", "");
                        }
                    }
                }
                _server.Disconnect();
            }
        });

        await Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        _cts.Cancel();
        _cts.Dispose();
        await Task.CompletedTask;
    }

    public void SendMessage(byte[] data)
    {
        // When no client is connected or the pipe cannot be written, the data is dropped without
        // any error.
        if (_server != null && _server.IsConnected && _server.CanWrite)
        {
            using StreamWriter writer = new StreamWriter(_server, leaveOpen: true);
            // Each payload is sent as one Base64 line ending in a newline, the same framing the
            // read loop expects for incoming data.
            writer.WriteLine(Convert.ToBase64String(data));
            writer.Flush();
        }
    }
}

public class TcpVMService : IHostedService
{
    private ITcpNETServerAuth<Guid> _authServer;
    /// <summary>
    /// StopAsync cancels this token, which is the only stop signal this class gives the server.
    /// </summary>
    private readonly CancellationTokenSource _ctls = new();

    /// <summary>
    /// This constructor leaves _authServer null, so SendMessage sends nothing.
    /// </summary>
    public TcpVMService()
    {
    }

    public TcpVMService(int port, string token)
    {
        _authServer =
            new TcpNETServerAuth<Guid>(
                new ParamsTcpServerAuth(
                    port, "<#end#>", "Connected Successfully", "Not authorized", false, 10, "ping", "pong"),
                    new MockUserService(token));
        // The handlers are attached before StartAsync, so events from the first connection are
        // logged.
        _authServer.MessageEvent += OnMessageEvent;
        _authServer.ServerEvent += OnServerEvent;
        _authServer.ConnectionEvent += OnConnectionEvent;
        _authServer.ErrorEvent += OnErrorEvent;
    }

    private void OnErrorEvent(object? sender, TcpErrorServerAuthEventArgs<Guid> args)
    {
        LogHelper.WriteErrorLine(args.Message, "");
    }

    private void OnConnectionEvent(object? sender, TcpConnectionServerAuthEventArgs<Guid> args)
    {
        LogHelper.WriteDebugLine($"{args.ConnectionEventType.ToString()} {_authServer.ConnectionCount.ToString()}");
    }

    private void OnServerEvent(object? sender, DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Server.Events.Args.ServerEventArgs args)
    {
        LogHelper.WriteDebugLine(args.ServerEventType.ToString());
    }

    private void OnMessageEvent(object? sender, TcpMessageServerAuthEventArgs<Guid> args)
    {
        // Sent messages are ignored, received messages are logged at debug level, and any other
        // event type is logged as an error.
        switch (args.MessageEventType)
        {
            case DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Enums.MessageEventType.Sent:
                break;
            case DrabeNex.DccJobAgent.Utility.TcpUtility.PritafenTcpBase.Networking.Enums.MessageEventType.Receive:
                LogHelper.WriteDebugLine($"接收到消息:{args.Message}");
                break;
            default:
                LogHelper.WriteErrorLine($"不可识别", "");
                break;
        }
    }

    private void sendToClient(string connectionId, string message)
    {
        // An unknown connection id matches nothing, so the call does nothing; a match is sent to
        // on a separate task that no caller awaits.
        var connection = _authServer.Connections.FirstOrDefault(w => w.ConnectionId == connectionId);

        if (connection != null)
        {
            Task.Run(async () =>
            {
                if (connection.TcpClient.Connected)
                {
                    await _authServer.SendToConnectionAsync(message, connection);
                }
            });
        }
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        await _authServer.StartAsync(_ctls.Token);
    }

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        _ctls.Cancel();
        _ctls.Dispose();
        await Task.CompletedTask;
    }

    public void SendMessage(byte[] data)
    {
        if (_authServer != null && _authServer.IsServerRunning)
        {
            foreach (var connection in _authServer.Connections)
            {
                // The bytes go straight to each client socket, ended by the "<#end#>" frame mark
                // the client splits messages on.
                connection.TcpClient.Client.Send(data.Concat(Encoding.UTF8.GetBytes("<#end#>")).ToArray());
            }
        }
    }
}

public class MockUserService : IUserService<Guid>
{
    private string _validToken = string.Empty;

    public MockUserService(string validToken)
    {
        _validToken = validToken;
    }
    public Task<Guid> GetIdAsync(byte[] token, CancellationToken cancellationToken = default)
    {
        // A new Guid is returned on every call, so the same token maps to a different id each
        // time.
        return Task.FromResult(Guid.NewGuid());
    }

    public Task<bool> IsValidTokenAsync(byte[] token, CancellationToken cancellationToken = default)
    {
        // For a configured token "abc", only the exact three bytes 0x61 0x62 0x63 pass; "ABC" or
        // "abc " is rejected.
        if (!Statics.ByteArrayEquals(token, Encoding.UTF8.GetBytes(_validToken)))
        {
            return Task.FromResult(false);
        }

        return Task.FromResult(true);
    }
}

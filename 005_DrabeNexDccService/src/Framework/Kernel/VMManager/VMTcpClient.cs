/*
 * Keeps one TCP connection to a virtual-machine process at a fixed IP and port, forwards the raw
 * bytes it receives to subscribers, and sends byte messages back. The TcpNETClient is built lazily
 * by the first Connect call, which also attaches the connection, message and error handlers.
 * Connect and SendMessage both start a background connect attempt whenever the socket is not
 * connected. Connect must run before SendMessage, because until then _tckClient is null and sends
 * do nothing. On disconnect the handlers are detached and the client is disposed.
 */
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpBase.Networking.Enums;
using DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpClient;
using DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpClient.Events.Args;
using DrabeNex.DccService.Framework.Utility.TcpUtility.PritafenTcpClient.Models;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccService.Framework.Kernel.VMManager;

/// <summary>
/// 虚拟机TCP客户端
/// </summary>
public class VMTcpClient : IVMClient
{
    /// <summary>
    /// 请求取消源
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource = new();

    /// <summary>
    /// 虚拟机端口号
    /// </summary>
    private int _port;

    /// <summary>
    /// 虚拟机对象Id
    /// </summary>
    private string _id = string.Empty;

    /// <summary>
    /// 跨平台tcp客户端
    /// </summary>
    private TcpNETClient? _tckClient;

    /// <summary>
    /// 最近一次连接的Token与ssl，断开后重建客户端时使用
    /// </summary>
    private string? _token;
    private bool _ssl;


    /// <summary>
    /// 创建时间
    /// </summary>
    private DateTime _createTime = DateTime.Now;

    /// <summary>
    /// 虚拟机Ip地址
    /// </summary>
    private string _ip = string.Empty;

    /// <summary>
    /// 虚拟机注册名
    /// </summary>
    public string _name = string.Empty;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="knl"></param>
    /// <param name="ip"></param>
    /// <param name="port"></param>
    public VMTcpClient(string knl, string ip, int port)
    {
        // Only stores the name and address; no socket is opened until Connect is called.
        _name = knl;
        _ip = ip;
        _port = port;
    }

    /// <summary>
    /// 主模块
    /// </summary>
    public string MainModule { get; set; }

    /// <summary>
    /// 参数Json数组
    /// </summary>
    public string Arguments { get; set; }

    /// <summary>
    /// 进程号，反射实例化的虚拟机为0
    ///  如果是直接操作VM同样为0
    /// </summary>
    public int ProcessId { get; set; }

    /// <summary>
    /// 虚拟机Id
    /// </summary>
    public string Id => _id;

    /// <summary>
    /// VM创建时间
    /// </summary>
    public DateTime CreateTime => _createTime;

    /// <summary>
    /// 虚拟机IP地址
    /// </summary>
    public string IP => _ip;

    /// <summary>
    /// 虚拟机端口号
    /// </summary>
    public int Port => _port;

    /// <summary>
    /// 虚拟机名
    /// </summary>
    public string KernelName => _name;

    /// <summary>
    /// 作为Client与VM连接
    /// </summary>
    public TcpNETClient? Client => _tckClient;

    /// <summary>
    /// VM连接授权校验Token
    /// </summary>
    /// <param name="token"></param>
    /// <param name="ssl"></param>
    public void Connect(string token, bool ssl)
    {
        // The client and its handlers are created when none exists, so the token and ssl values from
        // the Connect call that created it stay in use until it disconnects.
        _token = token;
        _ssl = ssl;
        if (_tckClient == null)
        {
            _tckClient = new TcpNETClient(new ParamsTcpClient(_ip, _port, "<#end#>", token, ssl, false, true, "ping", "pong", false, null));
            _tckClient.ConnectionEvent += OnConnectionEvent;
            _tckClient.MessageEvent += OnMessageEvent;
            _tckClient.ErrorEvent += OnErrorEvent;
        }

        TryConnect();
    }

    /// <summary>
    /// 尝试连接
    /// </summary>
    private void TryConnect()
    {
        var tckClient = _tckClient;
        if (tckClient != null)
        {
            // The connect runs on a thread-pool task that is not awaited, so Connect and
            // SendMessage return before the connection is established.
            Task.Run(async () =>
            {
                // A null Connection or TcpClient counts as not connected, so a fresh client always
                // attempts ConnectAsync.
                if (tckClient.Connection?.TcpClient?.Connected != true)
                {
                    await tckClient.ConnectAsync();
                }
            });
        }
    }

    /// <summary>
    /// OnError事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void OnErrorEvent(object? sender, TcpErrorClientEventArgs args)
    {
        LogHelper.WriteErrorLine(args.Message, "");
    }

    /// <summary>
    /// OnConnectionChange
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void OnConnectionEvent(object? sender, TcpConnectionClientEventArgs args)
    {
        switch (args.ConnectionEventType)
        {
            case ConnectionEventType.Connected:
            {
                LogHelper.WriteInfoLine("连接虚拟机成功!", "");
                break;
            }
            case ConnectionEventType.Disconnect:
            {
                // The handlers are detached before Dispose, so this object gets no further
                // callbacks from the disposed client.
                var client = (ITcpNETClient)sender;
                client.ConnectionEvent -= OnConnectionEvent;
                client.MessageEvent -= OnMessageEvent;
                client.ErrorEvent -= OnErrorEvent;
                client.Dispose();
                Interlocked.CompareExchange(ref _tckClient, null, client as TcpNETClient);
                LogHelper.Debug("已断开虚拟机链接!");
                break;
            }
        }
    }

    /// <summary>
    /// OnMessage
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void OnMessageEvent(object? sender, TcpMessageClientEventArgs args)
    {
        switch (args.MessageEventType)
        {
            case MessageEventType.Receive:
            {
                // The "Not authorized" reply is dropped without being logged or forwarded to
                // subscribers.
                if (args.Message == "Not authorized")
                {
                    return;
                }

                if (args.Message == "Connected Successfully")
                {
                    LogHelper.WriteInfoLine("虚拟机授权成功!", "");
                    return;
                }

                // Only Receive events with any other payload reach subscribers, as raw bytes
                // stamped with the local receive time. The null-conditional call keeps a message
                // with no subscribers from throwing.
                OnMessageRecieve?.Invoke(DateTime.Now, args.Bytes);

                break;
            }
        }
    }

    /// <summary>
    /// 收到VM消息
    /// </summary>
    public event MessageRecieve OnMessageRecieve;

    /// <summary>
    /// 发送消息给VM
    /// </summary>
    /// <param name="data"></param>
    public async void SendMessage(byte[] data)
    {
        // This is a no-op until Connect has run; after a disconnect the client is built again
        // from the last token. Because TryConnect does not wait, the send can start before a
        // reconnect attempt has finished.
        if (_tckClient == null && _token != null)
        {
            Connect(_token, _ssl);
        }
        var tckClient = _tckClient;
        if (tckClient != null)
        {
            TryConnect();

            await tckClient.SendAsync(data, _cancellationTokenSource.Token);
        }
    }
}

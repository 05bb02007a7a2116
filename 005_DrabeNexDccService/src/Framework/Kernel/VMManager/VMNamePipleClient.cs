/*
 * Client for a VM listening on a local named pipe, where each message is one line of Base64 text
 * carrying raw bytes. Connect blocks until the pipe opens and then starts a background loop. The
 * loop decodes each line and raises OnMessageRecieve with the receive time. SendMessage encodes
 * bytes and writes them as one line. Connect must run before SendMessage can reach the VM.
 */
using System.IO.Pipes;
using Microsoft.AspNetCore.Authentication;
using DrabeNex.DccCore.Logs;

using DrabeNex.DccService.Framework.Contracts;


namespace DrabeNex.DccService.Framework.Kernel.VMManager;

public class VMNamePipleClient : IVMClient
{
    /// <summary>
    /// Only the receive loop checks this token; it ends the loop once cancellation is requested.
    /// </summary>
    private System.Threading.CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
    private string _id = string.Empty;
    private DateTime _createTime = DateTime.Now;

    private string _pipeName = string.Empty;

    public string Id => _id;
    public DateTime CreateTime => _createTime;
    public string PipeName => _pipeName;
    public string KernelName => _name;
    private Task _recieveTask = default!;
    private NamedPipeClientStream _npClient;

    public NamedPipeClientStream Client => _npClient;

    public string _name = string.Empty;
    public VMNamePipleClient(string knl,string pipeName)
    {
        _name = knl;
        _pipeName = pipeName;
        _npClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
    }

    public void Connect(string token,bool ssl)
    {
        if (_npClient != null)
        {
            _npClient.Connect(5000);

            
            _recieveTask = System.Threading. Tasks.Task.Run(async () =>
            {
                // leaveOpen keeps the pipe usable for SendMessage after the reader is disposed.
                using (var reader = new StreamReader(_npClient, leaveOpen: true))
                {
                    while (!_cancellationTokenSource.IsCancellationRequested)
                    {
                        // 读取消息直到换行符
                        var message = await reader.ReadLineAsync();
                        // The null returned at the end of the stream ends the loop. An empty
                        // line is logged as a warning, and the loop keeps going.
                        if (message == null)
                        {
                            break;
                        }
                        if (!string.IsNullOrEmpty(message))
                        {
                            // A line that is not valid Base64 throws here and ends the receive
                            // task.
                            var data = Convert.FromBase64String(message);
                            OnMessageRecieve?.Invoke(System.DateTime.Now, data);             
                        }
                        else
                        {
                            LogHelper.Warn($"从虚拟机接收到空消息");
                        }
                    }

                }
            });

        }

    }

    public event MessageRecieve? OnMessageRecieve;

    /// <summary>
    /// As an async void method, it gives the caller nothing to await and no way to observe write
    /// errors. Each call uses a new writer left open on the pipe, and the flush sends the line at
    /// once.
    /// </summary>
    public async void SendMessage(byte[] data)
    {
        if (_npClient != null )
        {
            try
            {
                using (var writer = new StreamWriter(_npClient, leaveOpen: true))
                {
                    await writer.WriteLineAsync(Convert.ToBase64String(data));
                    await writer.FlushAsync(); // 确保数据立即被发送
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is ObjectDisposedException)
            {
                LogHelper.Warn($"向虚拟机发送消息失败: {ex.Message}");
            }

        }
    }
}

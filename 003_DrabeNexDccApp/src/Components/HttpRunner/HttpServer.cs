/*
 * The client's local module server: an HttpListener on the given prefix (127.0.0.1 only) that hands
 * each request to the handler and writes its AjaxResult back as JSON. Pages on the web app's own
 * address call it from another origin with the headers token and uid, so every answer allows any
 * origin and those headers, and a preflight (OPTIONS) is answered at once.
 */
using System.Net;
using System.Text;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Components.HttpRunner
{
    public class HttpServer : IDisposable
    {
        private readonly string _prefix;
        private readonly Func<HttpListenerContext, AjaxResult> _handler;
        private readonly CancellationToken _token;
        private HttpListener _listener;

        public HttpServer(string prefix, Func<HttpListenerContext, AjaxResult> handler, CancellationToken token)
        {
            _prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            _handler = handler;
            _token = token;
        }

        public HttpServerState State { get; private set; } = HttpServerState.Closed;

        public event HostRunAction OnOpened;

        public event HostRunAction OnClosed;

        public string Prefix => _prefix;

        /// <summary>Starts listening; requests are served in the background until Close or the token is cancelled.</summary>
        public HttpServer Open()
        {
            if (State == HttpServerState.Opened || State == HttpServerState.Opening) return this;
            State = HttpServerState.Opening;
            _listener = new HttpListener();
            _listener.Prefixes.Add(_prefix);
            _listener.Start();
            State = HttpServerState.Opened;
            _token.Register(Close);
            Task.Run(AcceptLoop);
            OnOpened?.Invoke(this, EventArgs.Empty);
            LogHelper.Info("本地模块服务已启动:" + _prefix);
            return this;
        }

        public void Close()
        {
            if (State == HttpServerState.Closed) return;
            State = HttpServerState.Closing;
            try
            {
                _listener?.Stop();
                _listener?.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            State = HttpServerState.Closed;
            OnClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose() => Close();

        private async Task AcceptLoop()
        {
            while (State == HttpServerState.Opened && !_token.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (State != HttpServerState.Opened || _token.IsCancellationRequested)
                {
                    break;
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "本地模块服务接收请求失败");
                    continue;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                response.AddHeader("Access-Control-Allow-Origin", context.Request.Headers["Origin"] ?? "*");
                response.AddHeader("Access-Control-Allow-Methods", "GET, POST, OPTIONS");
                response.AddHeader("Access-Control-Allow-Headers", "token, uid, content-type");
                response.AddHeader("Access-Control-Allow-Private-Network", "true");
                if (string.Equals(context.Request.HttpMethod, "OPTIONS", StringComparison.OrdinalIgnoreCase))
                {
                    response.StatusCode = 204;
                    return;
                }

                AjaxResult result;
                try
                {
                    result = _handler(context) ?? AjaxResult.Error("无返回");
                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "本地模块服务处理请求失败");
                    result = AjaxResult.Error("发生错误:" + ex.Message);
                }
                var bytes = Encoding.UTF8.GetBytes(result.ToJson());
                response.StatusCode = 200;
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "本地模块服务应答失败");
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }
    }
}

/*
 * Serves HTTP on a free loopback port for tests: a background loop passes each request to the
 * handler and closes its response, until Dispose closes the listener.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace DrabeNex.Dcc.Tests.Core
{
    /// <summary>An HttpListener on 127.0.0.1 that answers every request with the handler given.</summary>
    public sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public LocalHttpServer(Action<HttpListenerContext> handler)
        {
            var port = LoopbackPort.Free();
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // Once Dispose closes the listener, the blocking GetContext throws, and
                    // returning here ends the background task.
                    try { context = _listener.GetContext(); } catch (Exception) { return; }
                    try { handler(context); } finally { context.Response.Close(); }
                }
            });
        }

        public string Url { get; }

        public void Dispose() => _listener.Close();
    }
}

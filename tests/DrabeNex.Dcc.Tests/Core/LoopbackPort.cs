using System.Net;
using System.Net.Sockets;

namespace DrabeNex.Dcc.Tests.Core
{
    /// <summary>A port on 127.0.0.1 that nothing listens on (the system's pick, released at once).</summary>
    public static class LoopbackPort
    {
        public static int Free()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}

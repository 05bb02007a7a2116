/*
 * The address and port this server answered a request on (an IPv4-mapped address is given as IPv4).
 */
using Microsoft.AspNetCore.Http;

namespace DrabeNex.DccService.Extends
{
    public static class HttpContextExtensions
    {
        public static (string, int) GetServerEndpoint(this HttpContext context)
        {
            var address = context.Connection.LocalIpAddress;
            if (address != null && address.IsIPv4MappedToIPv6) address = address.MapToIPv4();
            return (address?.ToString() ?? "127.0.0.1", context.Connection.LocalPort);
        }
    }
}

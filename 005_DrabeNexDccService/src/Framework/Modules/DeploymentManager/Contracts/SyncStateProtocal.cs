/*
 * Carries a client id, URI and token that default to empty rather than null, plus a concurrent
 * property map whose keys ignore case.
 */
using System.Collections.Concurrent;

namespace DrabeNex.DccService.Framework.Modules.DeploymentManager.Contracts;

public class SyncStateProtocal
{
    public string ClientId { get; set; } = "";

    public string Uri { get; set; } = "";
    public string Token { get; set; } = "";

    public ConcurrentDictionary<string, string> Properties { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}

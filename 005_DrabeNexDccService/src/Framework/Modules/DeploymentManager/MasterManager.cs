/*
 * The master side of a master/slave deployment: one receiver per slave, keyed by the slave's client
 * id, recording the slave's address and its last heartbeat.
 */
using System.Collections.Concurrent;

namespace DrabeNex.DccService.Framework.Modules.DeploymentManager
{
    public class MasterManager
    {
        public static MasterManager Instance { get; } = new MasterManager();

        private readonly ConcurrentDictionary<string, SlaveReceiver> _clients = new(StringComparer.OrdinalIgnoreCase);

        public IReadOnlyCollection<SlaveReceiver> Clients => _clients.Values.ToList();

        /// <summary>
        /// 获取或添加从端接收器；缺少编号或地址时返回null
        /// </summary>
        public SlaveReceiver? TryGetAndAddClient(string clientId, string uri)
        {
            if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(uri)) return null;
            var client = _clients.GetOrAdd(clientId, id => new SlaveReceiver(id, uri));
            client.Uri = uri;
            return client;
        }
    }

    /// <summary>
    /// 从端接收器
    /// </summary>
    public class SlaveReceiver
    {
        public SlaveReceiver(string clientId, string uri)
        {
            ClientId = clientId;
            Uri = uri;
        }

        public string ClientId { get; }
        public string Uri { get; set; }
        public DateTime LastHeartbeat { get; private set; }

        public void Accept()
        {
            LastHeartbeat = DateTime.Now;
        }
    }
}

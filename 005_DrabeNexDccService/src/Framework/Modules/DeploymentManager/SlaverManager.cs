/*
 * The slave side of a master/slave deployment: keeps the last sync signal the master sent and when
 * it arrived.
 */
using DrabeNex.DccService.Framework.Modules.DeploymentManager.Contracts;

namespace DrabeNex.DccService.Framework.Modules.DeploymentManager
{
    public class SlaverManager
    {
        public static SlaverManager Instance { get; } = new SlaverManager();

        public SyncStateProtocal? LastSync { get; private set; }

        public DateTime LastSyncTime { get; private set; }

        public void AcceptInvoke(SyncStateProtocal protocal)
        {
            LastSync = protocal;
            LastSyncTime = DateTime.Now;
        }
    }
}

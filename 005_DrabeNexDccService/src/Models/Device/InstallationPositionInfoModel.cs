/*
 * Installation position detail model whose Result starts as a new InstallationPosition, so it is
 * not null after construction.
 */
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Device
{
    public class InstallationPositionInfoModel : BaseModel
    {
        public InstallationPosition Result { get; set; }
        public InstallationPositionInfoModel()
        {
            this.Result = new InstallationPosition();
        }
    }
}

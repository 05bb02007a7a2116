/*
 * Holds the App being managed, set to a new App so it is not null after construction.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Desktop
{
    public class AppManageModel : BaseModel
    {
        public App Result { get; set; } = new App();
        public AppManageModel()
        {
        }
    }
}

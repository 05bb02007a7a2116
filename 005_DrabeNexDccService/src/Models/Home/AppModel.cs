/*
 * Application page model that adds nothing to ListBaseModel; its constructor is empty.
 */
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Models.Home
{
    public class AppModel : ListBaseModel
    {
        public AppModel()
        {
        }
    }
}

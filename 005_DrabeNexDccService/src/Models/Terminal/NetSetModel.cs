/*
 * Model for the network settings page; it adds nothing to the shared page state it inherits from
 * BaseModel.
 */
using DrabeNex.DccService;
using DrabeNex.DccService.Models;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Terminal
{
    public class NetSetModel : BaseModel
    {
        public NetSetModel()
        {
            
        }
    }
}

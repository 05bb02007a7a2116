/*
 * View model for the terminal activation page. It adds the host's network interfaces and an
 * ActivityInfo to the shared page state, and creates both up front so the view never meets null.
 */
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Modules;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace DrabeNex.DccService.Models.Terminal
{
    public class ActiveModel : BaseModel
    {

        public List<NetworkInterface> NetworkInterfaces { get; set; } 

        public ActivityInfo ActivityInfo { get; set; } = new ActivityInfo();

        public ActiveModel()
        {
            NetworkInterfaces = new List<NetworkInterface>();
        }
    }
}

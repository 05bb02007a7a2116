/*
 * Callback type that receives the list of detected OS entries.
 */
using System.Collections.Generic;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Components.ServerManage
{
    public delegate void OSDetected(List<OSInfo> list);
}

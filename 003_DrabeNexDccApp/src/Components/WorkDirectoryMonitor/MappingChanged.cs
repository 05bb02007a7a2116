/*
 * Callback type that receives a work directory mapping.
 */
namespace DrabeNex.DccApp.Components.WorkDirectoryMonitor
{
    public delegate void MappingChanged(WorkDirectoryMapping mapping);
}

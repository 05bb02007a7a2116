/*
 * Host states from Closed (0) through Running (3), with Deleted set apart at 99.
 */
namespace DrabeNex.DccService.Framework.Authorization
{
    public enum HostState
    {
        Closed = 0,
        Initing = 1,
        DataSync = 2,
        Running = 3,
        Deleted = 99
    }
}

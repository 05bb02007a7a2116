/*
 * A device attached to a kernel; no device drivers are built into this service.
 */
namespace DrabeNex.DccService.Framework.Contracts.Device
{
    public interface IDevice
    {
    }
}

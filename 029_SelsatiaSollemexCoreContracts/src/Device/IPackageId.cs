/*
 * Package identity built from device type, firmware version and hardware, with main-id comparison.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IPackageId
    {
        IDeviceType Type { get; }
        System.Version Firmware { get; }
        string Hardware { get; }
        bool MainIdEquals(IPackageId obj);
    }
}

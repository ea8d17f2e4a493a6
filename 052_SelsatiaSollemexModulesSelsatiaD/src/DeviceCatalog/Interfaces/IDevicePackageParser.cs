/*
 * Contract that parses a device package in two separate ways: into a catalog item model, and into
 * its plug-in description.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.DevicePackageParser;

    public interface IDevicePackageParser
    {
        IDeviceCatalogItemModel Parse();

        DevicePlugin ParseDevicePlugInDescription();
    }
}

/*
 * Catalog view model for an alarm component: it extends the device component view model with its
 * alarm package model and read-only description strings for hardware, firmware, type and product.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceAlarmComponentViewModel : IDeviceComponentViewModel
    {
        IPackageAlarmComponentModel Model { get; }

        string DescriptionHardwareVersion { get; }

        string DescriptionFirmwareVersion { get; }

        string DescriptionType { get; }

        string DescriptionProductName { get; }

        string DeviceInformation { get; }
    }
}

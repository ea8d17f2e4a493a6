/*
 * Rejects a device when its type and firmware version match any rule in UnsupportedFirmware; both
 * Validate overloads feed the same check and return false on a match. The single rule rejects one
 * device type at firmware 1.4 or lower, so 1.3 fails and 1.5 passes.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;

    public class DeviceVersionValidator : IDeviceVersionValidator
    {
        private static readonly Version MinimumLomoVersion = new Version(1, 04);

        private static readonly Func<string, Version, bool>[] UnsupportedFirmware =
        {
            (deviceType, firmwareVersion) => deviceType.Equals("GILOMOKX01") && firmwareVersion <= MinimumLomoVersion
        };

        public bool Validate(IPackageInformation device)
        {
            return this.IsDeviceSupported(device.Type, device.FirmwareVersion);
        }

        public bool Validate(IDeviceInfo device)
        {
            return this.IsDeviceSupported(device.Type, device.FirmwareVersion);
        }

        private bool IsDeviceSupported(string deviceType, Version deviceVersion)
        {
            return !UnsupportedFirmware.Any(uf => uf(deviceType, deviceVersion));
        }
    }
}

/*
 * Carries a project firmware update's outcome: overall success, a message and per-package details
 * keyed by package information. Only this assembly can set them.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    public class FirmwareProjectUpdateResult : IFirmwareProjectUpdateResult
    {
        public bool Success { get; internal set; }
        public string Message { get; internal set; }
        public IDictionary<IPackageInformation, IFirmwareUpdateResultDetail> DeviceDetails { get; internal set; }
    }
}

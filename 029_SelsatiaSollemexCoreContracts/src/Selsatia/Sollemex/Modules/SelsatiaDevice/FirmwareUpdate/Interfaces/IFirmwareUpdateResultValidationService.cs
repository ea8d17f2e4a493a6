/*
 * Contract for waiting on a device after a firmware update and returning an
 * IFirmwareUpdateValidationResult; callers pass cancellation, progress, a timeout, and the
 * device's description URL and id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
    public interface IFirmwareUpdateResultValidationService
    {
        /// <summary>
        /// The trailing delay task is optional and defaults to null, so callers may leave it out.
        /// </summary>
        Task<IFirmwareUpdateValidationResult> WaitForDevice(
            IPackageDeviceModel targetPackage,
            CancellationTokenSource cancellationTokenSource,
            IProgress discoveryProgress,
            int deviceHealthyTimeout,
            string deviceDescriptionUrl,
            string deviceId,
            Task deviceIsEnteringConfigurationDelay = null);
    }
}

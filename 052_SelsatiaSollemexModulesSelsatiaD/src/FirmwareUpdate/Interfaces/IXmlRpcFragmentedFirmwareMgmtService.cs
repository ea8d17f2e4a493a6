/*
 * Contract for uploading a device package's firmware to a device at a URL, reporting progress and
 * returning how the device will reset.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
    using System;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer;
    using Selsatia.Sollemex.Universal.Interfaces.Progress;

    public interface IXmlRpcFragmentedFirmwareMgmtService
    {
        FirmwareUploadResult UploadFirmware(Uri url, IDevicePackage devicePackage, IProgress progress);
    }
}

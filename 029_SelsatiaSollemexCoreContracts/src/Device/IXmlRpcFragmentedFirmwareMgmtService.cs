/*
 * Uploads a device package's firmware to a URL using network credentials, reporting progress and
 * returning an update result asynchronously.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IXmlRpcFragmentedFirmwareMgmtService
    {
        Task<FirmwareUpdateResult> UploadFirmwareAsync(Uri url, ICredentials credentials, IDevicePackage devicePackage, IProgress progress);
    }
}

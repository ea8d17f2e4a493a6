using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate
{
    /// <summary>
    /// Downloads device packages (implemented by the SelsatiaDevice module's DownloadPackageService).
    /// </summary>
    public interface IDownloadPackageService
    {
        Task<IPackageDeviceModel> GetPackage(IPackageInformation information, CancellationToken cancellationToken, IProgress progress = null);

        bool AnyDownloadInProgress();
    }
}

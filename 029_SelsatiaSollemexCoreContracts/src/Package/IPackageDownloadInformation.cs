using Selsatia.Sollemex.Core.Contracts.DevicePackage;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Contains all needed information to populate a <see cref="IDownloadablePackageViewModel"/>.
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Core.Contracts.Package.IPackageInformation" />
    /// <seealso cref="Selsatia.Sollemex.Core.Contracts.Package.IPackageData" />
    public interface IPackageDownloadInformation: IPackageInformation, IPackageData
    {
        /// <summary>
        /// The download url.
        /// </summary>
        string DownloadUrl { get; }
    }
}

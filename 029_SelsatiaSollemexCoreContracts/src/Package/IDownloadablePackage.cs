using Selsatia.Sollemex.Core.Contracts.DevicePackage;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Contains all needed information to populate a <see cref="IDownloadablePackageViewModel"/>.
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Core.Contracts.Package.IPackageInformation" />
    /// <seealso cref="Selsatia.Sollemex.Core.Contracts.Package.IPackageData" />
    public interface IDownloadablePackage : IPackageInformation, IPackageData
    {
        /// <summary>
        /// The download url.
        /// </summary>
        string DownloadUrl { get; }

        /// <summary>
        /// The variation. It's American style.
        /// </summary>
        string Variation { get; }

        /// <summary>
        /// Gets a value indicating whether [selsatia one].
        /// </summary>
        /// <value><c>true</c> if [selsatia one]; otherwise, <c>false</c>.</value>
        bool SyriTro { get; }

        /// <summary>
        /// Gets a value indicating whether [selsatia one]. ONLY
        /// </summary>
        bool SyriTroOnly { get; }

        /// <summary>
        /// Gets the size of the package zip.
        /// </summary>
        double Size { get; }
    }
}

using Selsatia.Sollemex.Core.Contracts.Discovery;
using System.Globalization;
using System.IO;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Provides methods creating package devices.
    /// </summary>
    public interface IPackageFactory
    {
        /// <summary>
        /// Gets the package data.
        /// </summary>
        /// <param name="zipFile">The zip file.</param>
        /// <param name="culture">(Optional) the culture for values of xml to parse.</param>
        /// <returns></returns>
        IPackageDeviceModel CreateDevice(Universal.Interfaces.Helper.IFileAccess zipFile, CultureInfo culture = null);

        /// <summary>
        /// Gets the package data.
        /// </summary>
        /// <param name="zipFilePath">The zip file path.</param>
        /// <param name="culture">(Optional) the culture for values of xml to parse.</param>
        /// <returns></returns>
        IPackageDeviceModel CreateDevice(string zipFilePath, CultureInfo culture = null);

        /// <summary>
        /// Creates an <see cref="IPackageDeviceModel"/>.
        /// </summary>
        /// <param name="zipFileStream">The zip file stream.</param>
        /// <param name="discoveredDevice"></param>
        /// <returns></returns>
        IPackageDeviceModel CreateOnlineDevice(Stream zipFileStream, IDiscoveredDeviceModel discoveredDevice);
    }
}

using Selsatia.Sollemex.Core.Contracts.Exceptions;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    /// <summary>
    /// Defines operations to shape a display string for a device package.
    /// </summary>
    public interface IPackageDisplayInformationService
    {
        /// <summary>
        /// Builds the display texts for a package id.
        /// </summary>
        IPackageDisplayInformation GetDisplayInformation(string packageId);
    }
}

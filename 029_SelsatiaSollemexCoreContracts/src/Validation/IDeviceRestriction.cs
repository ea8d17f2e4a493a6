using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// Checks whether a package device may be placed in a given location.
    /// </summary>
    public interface IDeviceRestriction
    {
        /// <summary>
        /// Do device restriction validation - Entry Point for the DeviceRestriction.
        /// </summary>
        /// <param name="device">PackageDevice</param>
        /// <param name="location">Location</param>
        /// <returns>IRestrictionResult</returns>
        IRestrictionResult Validate(IPackageDeviceModel device, ILocationModel location);
    }
}

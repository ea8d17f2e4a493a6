using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// Like IDeviceRestriction, but the devices already placed are passed in too. The params array
    /// may be empty.
    /// </summary>
    public interface IProjectTemplateDeviceRestriction
    {
        /// <summary>
        /// Do device restriction validation - Entry Point for the DeviceRestriction.
        /// </summary>
        /// <param name="device">PackageDevice</param>
        /// <param name="location">Location</param>
        /// <param name="locatedDevices">ProductCatalogData[]</param>
        /// <returns>IRestrictionResult</returns>
        IRestrictionResult Validate(IPackageDeviceModel device, ILocationModel location, params IPackageData[] locatedDevices);
    }
}

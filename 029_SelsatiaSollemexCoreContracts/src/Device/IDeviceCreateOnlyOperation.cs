using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Creates the device in the project only; no pairing is done.
    /// </summary>
    public interface IDeviceCreateOnlyOperation
    {
        /// <summary>
        ///     Adds device, all sub devices and all components including channels, dataPoint and links.
        /// </summary>
        /// <param name="deviceCatalogItem">
        ///     Device package from the device catalog.
        /// </param>
        IPhysicalDeviceModel Execute(IProjectModel projectModel, IRepository repository, IPackageDeviceModel deviceCatalogItem, string name = null);
    }
}

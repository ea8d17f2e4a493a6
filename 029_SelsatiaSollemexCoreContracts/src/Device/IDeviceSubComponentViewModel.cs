using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Catalog entry for a sub component.
    /// </summary>
    public interface IDeviceSubComponentViewModel : ICatalogItemViewModel
    {
        IPackageSubComponentModel Model { get; }

        // this could be used in xaml binding, but the models name property is much better
        // to read in the xaml
        string Name { get; }

        /// <summary>
        /// Suffix added to the firmware version shown for this entry.
        /// </summary>
        string FirmwareSuffix { get; }
    }
}

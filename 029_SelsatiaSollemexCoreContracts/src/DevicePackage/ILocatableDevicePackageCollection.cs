using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    /// <summary>
    /// Defines operations on a collection of device packages which are locatable stored as MBP- or ZIP-files.
    /// <example>For example local or sd-card firmwares.</example>
    /// </summary>
    public interface ILocatableDevicePackageCollection : IDevicePackageCollectionQueryContained<IPackageDeviceModel>
    {
        /// <summary>
        /// Loads the packages from their stored files; await it before querying.
        /// </summary>
        Task InitializeAsync();
    }
}

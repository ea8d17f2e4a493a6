using Selsatia.Sollemex.Core.Contracts.Package;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    /// <summary>
    /// Defines operations on a collection of device packages which are localized for a given device.
    /// <example>For example, is a filter on an available firmware updates for a certain device.</example>
    /// </summary>
    public interface ILocalizedDevicePackageCollection : IDevicePackageCollectionQueryContained<IPackageDeviceModel>
   {
        /// <summary>
        /// Must finish before the collection is queried.
        /// </summary>
        Task InitializeAsync();
    }
}

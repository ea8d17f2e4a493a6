/*
 * Collection of package device models that can also turn a discovered device model into a package
 * device model asynchronously, through AddOrFetchDevicePackageModel.
 */
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    public interface IDiscoveredDevicePackageCollection : IDevicePackageCollectionQueryContained<IPackageDeviceModel>
    {
        Task<IPackageDeviceModel> AddOrFetchDevicePackageModel(IDiscoveredDeviceModel model);
    }
}

using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    /// <summary>
    /// IFoundDevicePackageCollection defines the operations which can be done
    ///   on the found device package list
    /// </summary>
    public interface IFoundDevicePackageCollection : IDevicePackageCollectionQueryContained<IPackageDeviceModel>, IAsyncConstructor
   {
      /// <summary>
      /// Finds the package that matches a discovered device.
      /// </summary>
      Task<IPackageDeviceModel> GetDevicePackage(IDiscoveredDeviceModel discoveredDeviceModel);
   }
}

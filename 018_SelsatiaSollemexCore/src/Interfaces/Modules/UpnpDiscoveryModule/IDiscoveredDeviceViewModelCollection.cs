using System.Collections.Generic;
using System.Collections.Specialized;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Core.Interfaces.Modules.UpnpDiscoveryModule
{
    /// <summary>
    /// The view models of the devices found on the network, raising a change for each one found
    /// or gone.
    /// </summary>
    public interface IDiscoveredDeviceViewModelCollection : ICollection<IDiscoveredDeviceViewModel>, INotifyCollectionChanged
    {
    }
}

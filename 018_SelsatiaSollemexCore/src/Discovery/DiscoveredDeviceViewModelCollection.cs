using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Interfaces.Modules.UpnpDiscoveryModule;
using System.Collections.ObjectModel;

namespace Selsatia.Sollemex.Core.Discovery
{
    /// <summary>
    /// Collection of discovered device view models.
    /// </summary>
    public class DiscoveredDeviceViewModelCollection : ObservableCollection<IDiscoveredDeviceViewModel>, IDiscoveredDeviceViewModelCollection
    {
    }
}

/*
 * An observable list of discovered-device view models that raises change notifications when
 * entries are added or removed.
 */
using System.Collections.ObjectModel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces.Modules.UpnpDiscoveryModule;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery
{
	public class DiscoveredDeviceViewModelCollection : ObservableCollection<IDiscoveredDeviceViewModel>, IDiscoveredDeviceViewModelCollection
	{
	}
}

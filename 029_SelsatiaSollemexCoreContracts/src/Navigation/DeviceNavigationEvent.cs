/*
 * Prism event for navigating to a device view model, optionally with its parent location; the
 * argument passes both straight to the tile navigation base.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    public class DeviceNavigationEvent : PubSubEvent<DeviceNavigationEventArg>
    {
    }
    
    public class DeviceNavigationEventArg : TileNavigationEventArgs
    {
        public DeviceNavigationEventArg(IDeviceViewModel navigationTarget, ILocationViewModel parent = null) : base(navigationTarget, parent)
        {
        }
    }
}

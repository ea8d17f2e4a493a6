/*
 * Builds device discovery event args from an SSDP event type and a discovered device model.
 */
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    internal interface IDiscoveringEventArgsFactory
    {
        IDeviceDiscoveryEventArgs Create(SsdpEventType eventArgsEventType, IDiscoveredDeviceModel deviceWithProxies);
    }
}

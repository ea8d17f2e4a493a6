/*
 * Converts SSDP event arguments into general device discovery event arguments.
 */
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models
{
    public interface IDeviceDiscoveryEventArgsFactory
    {
        IDeviceDiscoveryEventArgs Create(ISsdpEventArgs ssdpEventArgs);
    }
}

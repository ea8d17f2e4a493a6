/*
 * Declares the factory that turns one SSDP event into a discovered-device model.
 */
namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IDiscoveredDeviceModelFactory
    {
        IDiscoveredDeviceModel Create(ISsdpEventArgs value);
    }
}

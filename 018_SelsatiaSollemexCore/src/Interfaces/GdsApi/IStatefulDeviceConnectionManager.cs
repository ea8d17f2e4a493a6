/*
 * Stateful device connection that also raises property changes and is fed SSDP notifications, each
 * with a flag telling whether the discovered device is online.
 */
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi
{
    using System.ComponentModel;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Core.Contracts.GdsApi;

    public interface IStatefulDeviceConnectionManager : IStatefulDeviceConnection, INotifyPropertyChanged
    {
        void HandleSsdpEvent(bool online, IDiscoveredDeviceModel discoveredDeviceModel);
    }
}

/*
 * View model contract for a discovered alarm device: it adds an assignment flag and also requires
 * IAsyncConstructor.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
    public interface IDiscoveredAlarmDeviceViewModel : IDiscoveredDeviceViewModel, IAsyncConstructor
    {
        bool IsAssigned { get; set; }
    }
}

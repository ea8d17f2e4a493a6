/*
 * Turns the arguments of an SSDP event into a discovered device model.
 */
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    internal interface IDiscoveredSdaDeviceModelFactory
    {
        IDiscoveredDeviceModel Create(ISsdpEventArgs eventArgs);
    }
}

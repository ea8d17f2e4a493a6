/*
 * Takes a discovered device model and returns a device model with proxies created for it.
 */
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    internal interface ISdaProxyService
    {
        IDiscoveredDeviceModel CreateProxies(IDiscoveredDeviceModel discoveredDeviceModel);
    }
}

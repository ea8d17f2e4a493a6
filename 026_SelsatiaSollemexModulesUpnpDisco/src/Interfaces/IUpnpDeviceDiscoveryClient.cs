using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces
{
    /// <summary>
    /// The SSDP discovery client; registered decorated as IDeviceDiscoveryClient.
    /// </summary>
    public interface IUpnpDeviceDiscoveryClient : IDeviceDiscoveryClient
    {
    }
}

using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// SSDP client that discovers devices behind the secure device access service.
    /// </summary>
    public interface ISdaSsdpClient : IAdapterSsdpClient
    {
    }
}

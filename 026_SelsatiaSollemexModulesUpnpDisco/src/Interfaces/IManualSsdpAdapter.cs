using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces
{
    /// <summary>
    /// Queries a device directly by address when no SSDP answer came.
    /// </summary>
    public interface IManualSsdpAdapter : IAdapterSsdpClient
    {
    }
}

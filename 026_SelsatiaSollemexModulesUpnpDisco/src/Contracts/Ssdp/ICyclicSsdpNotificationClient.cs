namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp
{
    /// <summary>
    /// Listens for the SSDP announcements of the devices on every adapter.
    /// </summary>
    public interface ICyclicSsdpNotificationClient : ISsdpClient
    {
    }
}

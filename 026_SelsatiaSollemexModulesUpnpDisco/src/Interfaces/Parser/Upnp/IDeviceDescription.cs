/*
 * UPnP device description fields; Udn gives the device ID, and the handler fetches the vendor
 * description from ModelUrl.
 */
namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Upnp
{
    /// <summary>
    /// Expose all device description values.
    /// </summary>
    public interface IDeviceDescription
    {
        string ModelUrl { get; }
        string DeviceType { get; }
        string FriendlyName { get; }
        string Udn { get; }
        string ModelName { get; }
        string PresentationUrl { get; }
    }
}

/*
 * Parses fetched description XML; on a null result the handler returns null.
 */
namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Upnp
{
    public interface IDeviceDescriptionParser
    {
        IDeviceDescription Parse(string xmlDocument);
    }
}

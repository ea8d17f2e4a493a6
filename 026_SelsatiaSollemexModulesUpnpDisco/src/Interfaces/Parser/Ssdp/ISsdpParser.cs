/*
 * Parses a raw SSDP message; the handler treats a null result as invalid.
 */
namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp
{
    public interface ISsdpParser
    {
        ISsdpTelegram Parse(string message);
    }
}

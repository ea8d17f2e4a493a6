using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp
{
    /// <summary>
    /// Provide access to all values of an SSDP/UPnP telegram.
    /// </summary>
    public interface ISsdpTelegram
    {
        /// <summary>
        /// The handler compares this line case-insensitively against NOTIFY, M-SEARCH and the 200
        /// reply.
        /// </summary>
        string RequestLine { get; }

        IEnumerable<KeyValuePair<string, string>> Headers { get; }

        string GetHeaderValue(string name);
    }
}

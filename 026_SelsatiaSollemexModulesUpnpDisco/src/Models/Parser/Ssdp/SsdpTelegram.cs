using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Parser.Ssdp
{
    /// <summary>
    /// Request line and headers of one SSDP telegram; header names compare case-insensitively.
    /// </summary>
    public class SsdpTelegram : ISsdpTelegram
    {
        private readonly IList<KeyValuePair<string, string>> headers;

        public SsdpTelegram(string requestLine, IList<KeyValuePair<string, string>> headers)
        {
            this.RequestLine = requestLine;
            this.headers = headers;
        }

        public string RequestLine { get; }

        public IEnumerable<KeyValuePair<string, string>> Headers => this.headers;

        /// <summary>
        /// The first header of that name, or null when there is none.
        /// </summary>
        public string GetHeaderValue(string name)
        {
            return this.headers.FirstOrDefault(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        }
    }
}

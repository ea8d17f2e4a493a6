using System.Collections.Generic;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Parser.Ssdp
{
    /// <summary>
    /// Parses the HTTP-like text of an SSDP telegram: a request or status line, then "Name: value"
    /// header lines up to the first empty line.
    /// </summary>
    public class SsdpParser : ISsdpParser
    {
        private static readonly string[] LineSeparators = { "\r\n", "\n" };

        /// <summary>
        /// Null for an empty message, an empty first line or a header line without a colon.
        /// </summary>
        public ISsdpTelegram Parse(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
                return null;

            var lines = message.Split(LineSeparators, System.StringSplitOptions.None);
            var requestLine = lines[0].Trim();
            if (requestLine.Length == 0)
                return null;

            var headers = new List<KeyValuePair<string, string>>();
            for (var i = 1; i < lines.Length && lines[i].Length > 0; i++)
            {
                var colon = lines[i].IndexOf(':');
                if (colon <= 0)
                    return null;

                headers.Add(new KeyValuePair<string, string>(lines[i].Substring(0, colon).Trim(), lines[i].Substring(colon + 1).Trim()));
            }

            return new SsdpTelegram(requestLine, headers);
        }
    }
}

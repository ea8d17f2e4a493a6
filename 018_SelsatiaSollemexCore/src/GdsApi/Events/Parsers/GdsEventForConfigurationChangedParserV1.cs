/*
 * Parses configuration-changed events into a record of the parser version, error, changed source
 * kind, numeric id and URN, all read from the configuration element under the root.
 */
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.GdsApi.Events.Parsers
{
    public class GdsEventForConfigurationChangedParserV1 : GdsEventParserBaseV1
    {
        /// <summary>
        /// The base class compares this against /event/type, so "configuration" in lowercase would
        /// not match.
        /// </summary>
        protected override string EventType => "Configuration";

        private struct XmlTag
        {
            public const string Configuration = "configuration";
            public const string What = "what";
            public const string Id = "id";
            public const string Urn = "urn";
        }

        private struct XmlValue
        {
            public const string Device = "Device";
            public const string Project = "Project";
            public const string Object = "Object";
        }

        public override IGdsEvent Parse(XDocument @event)
        {
            var configurationElement = @event?.Root?.Element("configuration");
            // A missing or whitespace id becomes null. Any other text goes through
            // XmlConvert.ToInt32, so "12" gives 12 and "abc" throws a FormatException.
            var id = configurationElement?.Element("id")?.Value;
            return new GdsEventForConfigurationChanged
            {
                Version = ParserVersion(@event?.Root?.Element("version")),
                Error = ParseError(@event?.Root?.Element("error")),
                What = ParseWhat(configurationElement?.Element("what")?.Value),
                Id = string.IsNullOrWhiteSpace(id) ? (int?)null : XmlConvert.ToInt32(id),
                Urn = configurationElement?.Element("urn")?.Value
            };
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "Device" maps to Device, while "device", an
        /// unknown word or a missing element gives null.
        /// </summary>
        private GdsApiConfigurationSource? ParseWhat(string value)
        {
            switch (value)
            {
                case XmlValue.Device:
                    return GdsApiConfigurationSource.Device;
                case XmlValue.Project:
                    return GdsApiConfigurationSource.Project;
                case XmlValue.Object:
                    return GdsApiConfigurationSource.Object;
                default:
                    return null;
            }
        }
    }
}

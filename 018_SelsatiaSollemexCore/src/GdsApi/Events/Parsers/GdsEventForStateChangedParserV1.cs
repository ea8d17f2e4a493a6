/*
 * Parses state-changed events into the parser version, the error and the kind of state change,
 * read from the eventType element inside stateChanged under the root.
 */
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.GdsApi.Events.Parsers
{
    public class GdsEventForStateChangedParserV1 : GdsEventParserBaseV1
    {
        /// <summary>
        /// Note the lowercase first letter: /event/type must read "stateChanged" exactly.
        /// </summary>
        protected override string EventType => "stateChanged";

        private struct XmlTag
        {
            public const string StateChanged = "stateChanged";
            public const string EventType = "eventType";
        }

        private struct XmlValue
        {
            public const string ConfigurationChangeBegin = "configurationChangeBegin";
            public const string ConfigurationChangeEnd = "configurationChangeEnd";
            public const string AppDataResetBegin = "appDataResetBegin";
            public const string AppDataResetEnd = "appDataResetEnd";
        }

        /// <summary>
        /// Being static, it needs no parser instance. Matching is exact and case-sensitive, so
        /// "configurationChangeBegin" maps to ConfigurationChangeBegin, while any other text or
        /// null gives null.
        /// </summary>
        public static GdsApiStateType? ParseEventType(string eventType)
        {
            switch (eventType)
            {
                case XmlValue.ConfigurationChangeBegin:
                    return GdsApiStateType.ConfigurationChangeBegin;
                case XmlValue.ConfigurationChangeEnd:
                    return GdsApiStateType.ConfigurationChangeEnd;
                case XmlValue.AppDataResetBegin:
                    return GdsApiStateType.AppDataResetBegin;
                case XmlValue.AppDataResetEnd:
                    return GdsApiStateType.AppDataResetEnd;
                default:
                    return null;
            }
        }

        public override IGdsEvent Parse(XDocument @event)
        {
            // The XPath is relative to the root, so it reads root/stateChanged/eventType. A
            // missing element leaves EventType null rather than failing.
            var response = new GdsEventForStateChanged
            {
                Version = ParserVersion(@event?.Root?.Element("version")),
                Error = ParseError(@event?.Root?.Element("error")),
                EventType = ParseEventType(@event?.Root?.XPathSelectElement("./stateChanged/eventType")?.Value)
            };

            return response;
        }
    }
}

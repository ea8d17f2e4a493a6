/*
 * Parses shutdown events, whose type text must be exactly "Shutdown", into an event holding only
 * the parser version and error read from the root element.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.GdsApi.Events.Parsers
{
    public class GdsEventForShutDownParserV1 : GdsEventParserBaseV1
    {
        protected override string EventType => "Shutdown";

        public override IGdsEvent Parse(XDocument @event)
        {
           return new GdsEventForShutDown()
            {
                Version = ParserVersion(@event.Root.Element("version")),
                Error = ParseError(@event.Root.Element("error"))
            };
        }

    }
}

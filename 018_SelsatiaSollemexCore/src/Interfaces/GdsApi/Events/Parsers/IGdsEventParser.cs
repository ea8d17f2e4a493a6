/*
 * CanParse tests whether this parser handles a given event XML document, and Parse converts that
 * document into an IGdsEvent.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using System.Xml.Linq;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Events.Parsers
{
    public interface IGdsEventParser
    {
        bool CanParse(XDocument @event);

        IGdsEvent Parse(XDocument @event);
    }
}

/*
 * CanParse tests whether a response XML document fits this parser, and Parse turns that document
 * into an IGdsResponse.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using System.Xml.Linq;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Responses.Parsers
{
    public interface IGdsResponseParser
    {
        bool CanParse(XDocument response);

        IGdsResponse Parse(XDocument response);
    }
}

/*
 * Picks a parser from a fixed list by asking each one in turn whether it can parse the request and
 * body.
 */
using Selsatia.Service.Configuration.DataObject;
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Handler.Request.Parser
{
    public class RequestParserProvider : IRequestParserProvider
    {
        private readonly IEnumerable<IRequestParser> parsers;

        public RequestParserProvider(IEnumerable<IRequestParser> parsers = null)
        {
            this.parsers = parsers;
        }

        public IRequestParser GetParser(IHttpRequest httpRequest, IDataObject body)
        {
            if (parsers != null)
            {
                foreach (var parser in parsers)
                {
                    // The first match in enumeration order wins, so the order of the list decides
                    // between parsers that accept the same request.
                    if (parser.CanParse(httpRequest, body))
                    {
                        return parser;
                    }
                }
            }
            // Reached both when no list was given and when no parser accepts the request, so
            // callers must handle null.
            return null;
        }
    }
}

/*
 * Picks the request parser for an HTTP request and its body; what happens when none fits is left
 * to implementations.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request.Parser;

namespace Selsatia.Service.Configuration.Handler.Request.Parser
{
    public interface IRequestParserProvider
    {
        IRequestParser GetParser(IHttpRequest httpRequest, IDataObject body);
    }
}

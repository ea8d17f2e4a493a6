/*
 * Turns a request and its body data object into an IRequestParameter; CanParse takes the same two
 * inputs so callers can check beforehand.
 */
using Selsatia.Service.Configuration.DataObject;

namespace Selsatia.Service.Configuration.Handler.Request.Parser
{
    public interface IRequestParser
    {
        IRequestParameter Parse(IHttpRequest httpRequest, IDataObject body);

        bool CanParse(IHttpRequest httpRequest, IDataObject body);
    }
}

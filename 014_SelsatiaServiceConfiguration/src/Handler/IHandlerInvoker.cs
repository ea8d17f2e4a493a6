/*
 * Runs a given handler for one request and its body data object and returns a HandlerResult; which
 * handler method gets called is up to the implementation.
 */
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Result;

namespace Selsatia.Service.Configuration.Handler
{
    public interface IHandlerInvoker
    {
        HandlerResult Invoke(IHandler handler, IHttpRequest httpRequest, IDataObject dataObject);
    }
}

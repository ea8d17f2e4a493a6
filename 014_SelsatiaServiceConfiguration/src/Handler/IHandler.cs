/*
 * Defines a request handler with create, read, update and delete calls. Each call takes the
 * incoming IHttpRequest and an optional parameter that defaults to null, Create and Update also
 * take a body data object, and each returns a HandlerResult. ExecutionThread tells whether the
 * handler is meant for the main thread or a worker thread. Parser exposes an IRequestParser, whose
 * output type is the same IRequestParameter these calls accept.
 */
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;

namespace Selsatia.Service.Configuration.Handler
{
    public interface IHandler
    {
        ExecutionContext ExecutionThread { get; }

        IRequestParser Parser { get; }

        HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null);

        HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null);

        HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null);

        HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null);
    }
}

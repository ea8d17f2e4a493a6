/*
 * Base for handlers that accept only DELETE. Create, Read and Update always return status 405 with
 * the text "Method not allowed", and each subclass supplies its own Delete. These handlers report
 * the main execution context, expose no request parser and raise no events.
 */
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;

namespace Selsatia.Service.Configuration.Handler
{
    public abstract class ConfigurationServiceTestHandlerBase : IHandler
    {
        public ExecutionContext ExecutionThread
        {
            // The same context is returned no matter which thread asks.
            get { return ExecutionContext.MainThread; }
        }

        public IRequestParser Parser
        {
            get { return null; }
        }

        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        /// <inheritdoc cref="Selsatia.Service.Configuration.Handler.IHandler.Delete" />
        public abstract HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null);

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        /// <summary>
        /// This is empty, so calling it after a request does nothing for these handlers.
        /// </summary>
        public void RaiseEvents()
        { }
    }
}

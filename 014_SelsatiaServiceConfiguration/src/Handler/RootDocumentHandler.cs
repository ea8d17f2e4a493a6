using Selsatia.Service.Configuration.Assembler;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;

namespace Selsatia.Service.Configuration.Handler
{
    /// <summary>
    /// GET of the base URL: the service's root feed, linking the root collections.
    /// </summary>
    public class RootDocumentHandler : IHandler
    {
        private readonly IAtomSerializer atomSerializer;

        public RootDocumentHandler(IAtomSerializer atomSerializer)
        {
            this.atomSerializer = atomSerializer;
        }

        public ExecutionContext ExecutionThread => ExecutionContext.MainThread;

        public IRequestParser Parser => null;

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new DataHandlerResult(new Atom10FeedDataObject(atomSerializer.CreateRootSyndicationFeed(httpRequest.Url)), HandlerResult.StatusOk);
        }

        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", HandlerResult.StatusMethodNotAllowed);
        }
    }
}

using System;
using System.Linq;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Data.DataContext;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.DataObject.Factory;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.Configuration.Handler.Result.Builder;
using Selsatia.Service.Configuration.Service.DataModel;

namespace Selsatia.Service.Configuration.Handler.CollectionInfo
{
    /// <summary>
    /// GET collectioninfo?url={collection}: the collection and the number of its entities.
    /// </summary>
    public class CollectionInfoHandler : IHandler
    {
        private readonly IDataContextFactory dataContextFactory;
        private readonly IDataModelService dataModelService;
        private readonly IDtoFactory dtoFactory;

        public CollectionInfoHandler(IDataContextFactory dataContextFactory, IDataModelService dataModelService, IDtoFactory dtoFactory)
        {
            this.dataContextFactory = dataContextFactory;
            this.dataModelService = dataModelService;
            this.dtoFactory = dtoFactory;
        }

        public ExecutionContext ExecutionThread => ExecutionContext.MainThread;

        public IRequestParser Parser => null;

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            var url = httpRequest.Query.GetValue("url");
            if (string.IsNullOrEmpty(url))
            {
                return new HandlerResult("Query parameter url is required.", 400);
            }

            var collectionUrl = new RestUri(url, UriKind.RelativeOrAbsolute).TrimmedBaseUri();
            var collection = this.dataModelService.Get(collectionUrl)?.GetCollection(collectionUrl.ToString()) as EntityCollection;
            if (collection == null)
            {
                return new HandlerResult($"{collectionUrl} is no entity collection.", 404);
            }

            var dataContext = this.dataContextFactory.CreateWithoutUndo();
            try
            {
                var count = dataContext.CreateDocumentPersistence().Get(collectionUrl, collection).Count();
                return new DataHandlerResultBuilder(this.dtoFactory.Create(new CollectionInfo(collectionUrl.ToString(), count))).Build();
            }
            finally
            {
                this.dataContextFactory.DisposeContext(dataContext);
            }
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

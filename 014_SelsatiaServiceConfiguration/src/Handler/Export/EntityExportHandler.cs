using System;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.Configuration.Handler.Result.Builder;
using log4net;

namespace Selsatia.Service.Configuration.Handler.Export {
    /// <summary>
    /// Handles the export of entities' configuration.
    /// </summary>
    public class EntityExportHandler : IHandler {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(EntityExportHandler));

        /// <summary>
        /// The <see cref="IDataObject"/> creator.
        /// </summary>
        private readonly Func<EntityExportParameter, string, IDataObject> dataObjectCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityExportHandler"/> class.
        /// </summary>
        /// <param name="dataObjectCreator">The <see cref="IDataObject"/> creator</param>
        public EntityExportHandler(Func<EntityExportParameter, string, IDataObject> dataObjectCreator) {
            // The creator is called on every request, so a null one is refused at construction.
            if (dataObjectCreator == null) {
                throw new ArgumentNullException(nameof(dataObjectCreator));
            }

            this.dataObjectCreator = dataObjectCreator;
        }

        /// <summary>
        /// See <see cref="IHandler.Parser"/>.
        /// </summary>
        public IRequestParser Parser => new EntityExportRequestParser();

        /// <summary>
        /// See <see cref="IHandler.ExecutionThread"/>.
        /// </summary>
        public ExecutionContext ExecutionThread => ExecutionContext.ForkWorkerThread;

        /// <summary>
        /// See <see cref="IHandler.Create(IHttpRequest,  IDataObject, IRequestParameter)"/>.
        /// </summary>
        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null) =>
            HandlerRequest(parameter);

        /// <summary>
        /// See <see cref="IHandler.Delete"/>.
        /// </summary>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null) =>
            new HandlerResult("Method not allowed", 405);

        /// <summary>
        /// See <see cref="IHandler.Read(IHttpRequest, IRequestParameter)"/>.
        /// </summary>
        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null) =>
            HandlerRequest(parameter);

        /// <summary>
        /// See <see cref="IHandler.Update(IHttpRequest, IDataObject, IRequestParameter)"/>.
        /// </summary>
        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null) =>
            new HandlerResult("Method not allowed", 405);

        /// <summary>
        /// Creates a new instance of <see cref="HandlerResult"/>.
        /// </summary>
        /// <param name="dataObject">The <see cref="IDataObject"/></param>
        /// <returns>The <see cref="HandlerResult"/></returns>
        private static HandlerResult CreateHandlerResult(IDataObject dataObject) => new DataHandlerResultBuilder(dataObject)
            .WithHeader("Content-Disposition", $"attachment; filename=DbExport-{Guid.NewGuid()}.zip")
            .WithHeader("Content-Transfer-Encoding", "binary")
            .Build();

        /// <summary>
        /// Handles the request with the given parameters and returns an appropriate <see cref="HandlerResult"/>.
        /// </summary>
        /// <param name="parameter">The request parameters</param>
        /// <returns>The <see cref="HandlerResult"/></returns>
        private HandlerResult HandlerRequest(IRequestParameter parameter) {
            // Every failure, including a creator exception, becomes a 500 result instead of
            // escaping the handler.
            try {
                // If the parser produced another parameter type, or none, the creator receives
                // null and must handle it.
                var actualParameter = parameter as EntityExportParameter;
                // The content type passed here marks the archive as raw bytes for the response.
                var dataObject      = dataObjectCreator.Invoke(actualParameter, "application/octet-stream");

                // Each result gets a fresh GUID in its file name, so repeated downloads never
                // share a name.
                return CreateHandlerResult(dataObject);
            } catch (Exception exception) {
                // The full exception goes to the log, while the client sees only its message.
                Log.Error(exception);

                return new HandlerResultBuilder()
                    .WithMessage(exception.Message)
                    .WithStatusCode(500)
                    .Build();
            }
        }
    }
}

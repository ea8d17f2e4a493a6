/*
 * Imports an uploaded entity container sent as the body of a create request. Create checks that
 * the body is binary and copies it into a temporary buffer file. It then opens a reader over the
 * buffer's stream and passes that reader, the file name from the request parameter and the
 * caller's user name to the import service. The audit events the service returns become the 201
 * response body. Any exception is logged and returned as a 500 carrying its message. The other
 * verbs are refused with 405.
 */
using System;
using System.IO;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.IO;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.DataObject.Factory;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.Event;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.Configuration.Handler.Result.Builder;
using Selsatia.Service.Configuration.Service.Import;
using log4net;

namespace Selsatia.Service.Configuration.Handler.Import
{
    public class EntityImportHandler : IHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(EntityImportHandler));

        /// <summary>
        /// Called with the buffer file's content stream, so the reader works on the copied upload
        /// and not on the incoming data object.
        /// </summary>
        private readonly Func<Stream, IEntityContainerReader> entityContainerReaderCreator;
        private readonly IEntityImportService entityImportModel;
        private readonly IDtoFactory dtoFactory;
        private readonly Func<BufferFile> bufferFileCreator;
        private readonly IRequestParser parser;

        public EntityImportHandler(
            Func<Stream, IEntityContainerReader> entityContainerReaderCreator,
            IEntityImportService entityImportModel, 
            IDtoFactory dtoFactory,
            Func<BufferFile> bufferFileCreator, 
            IRequestParser parser = null
            )
        {
            this.entityContainerReaderCreator = entityContainerReaderCreator;
            this.entityImportModel = entityImportModel;
            this.dtoFactory = dtoFactory;
            this.bufferFileCreator = bufferFileCreator;
            this.parser = parser;
        }


        #region IHandler

        public ExecutionContext ExecutionThread => ExecutionContext.ForkWorkerThread;

        /// <summary>
        /// Null when the constructor was given no parser.
        /// </summary>
        public IRequestParser Parser => this.parser;

        public HandlerResult Create(
            IHttpRequest httpRequest,
            IDataObject dataObject, 
            IRequestParameter parameter = null)
        {
            HandlerResult result;
            try
            {
                var binaryDataObject = dataObject as BinaryDataObject;
                // Both a null data object and a non-binary data object land here, and the catch
                // block below turns the exception into a 500 response.
                if (binaryDataObject == null)
                {
                    throw new ArgumentNullException("dataObject");
                }

                using (var bufferFile = this.bufferFileCreator())
                {                
                    // The copy must finish before the reader is created, because the reader is
                    // built over the buffer's stream.
                    bufferFile.CopyFrom(binaryDataObject.Content);

                    IEntityContainerReader reader = this.entityContainerReaderCreator(bufferFile.Content);

                    var auditEvents = this.entityImportModel.Import(
                        reader, 
                        GetFileName(parameter), 
                        httpRequest.UserName);
                    // When the service returns null audit events, the response is a plain 201 with
                    // no body. Otherwise the factory turns the events into response data.
                    if (auditEvents != null)
                    {
                        var responseData = this.dtoFactory.Create(auditEvents);
                        result = new DataHandlerResultBuilder(responseData).WithStatusCode(201).Build();
                    }
                    else
                    {
                        result = new HandlerResultBuilder().WithStatusCode(201).Build();
                    }

                    // Runs only when import and result building did not throw. On failure, the
                    // using block disposes the buffer without this call.
                    bufferFile.Delete();
                }
            }
            catch (Exception error)
            {
                Log.Error(error);
                // The exception message goes back to the caller unchanged, with status 500.
                result = new HandlerResultBuilder()
                    .WithMessage(error.Message)
                    .WithStatusCode(500)
                    .Build();
            }

            return result;
        }

        /// <summary>
        /// Delete, Read and Update all answer 405, so Create is the only supported operation.
        /// </summary>
        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            return new HandlerResult("Method not allowed", 405);
        }

        /// <summary>
        /// Returns null when the parameter is null or of another type, and that null is passed on
        /// as the file name.
        /// </summary>
        private static string GetFileName(IRequestParameter parameter)
        {
            string fileName = null;
            var importParameter = parameter as ImportRequestParameter;
            if (importParameter != null)
            {
                fileName = importParameter.FileName;
            }

            return fileName;
        }

        #endregion
    }
}

/*
 * Answers create requests by reading a project id from an XML request body and replying with the
 * port of that project's configuration service, which the injected manager returns and creates
 * when needed. Read, update and delete throw NotSupportedException. GetEntityId accepts only a
 * BinaryDataObject body; any other body is logged and yields null, which Create turns into an
 * exception.
 */
using System;
using System.Xml.Linq;
using Selsatia.BaseSystem.Helper;
using Selsatia.Service.Configuration.DataObject;
using Selsatia.Service.Configuration.Handler;
using Selsatia.Service.Configuration.Handler.Request;
using Selsatia.Service.Configuration.Handler.Request.Parser;
using Selsatia.Service.Configuration.Handler.Result;
using Selsatia.Service.HostManager.Service;
using log4net;

namespace Selsatia.Service.HostManager.Handler
{
    /// <inheritdoc />
    public class ConfigurationServiceHandler : IConfigurationServiceHandler
    {
        private readonly IConfigurationServiceManager configurationServiceManager;
        /// <summary>
        /// One static logger shared by all instances of this handler.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurationServiceHandler));

        public ConfigurationServiceHandler(IConfigurationServiceManager configurationServiceManager)
        {
            this.configurationServiceManager = configurationServiceManager;
        }

        /// <inheritdoc />
        public ExecutionContext ExecutionThread { get; }

        /// <inheritdoc />
        public IRequestParser Parser { get; }

        /// <inheritdoc />
        public HandlerResult Create(IHttpRequest httpRequest, IDataObject dataObject,
            IRequestParameter parameter = null)
        {
            // Null here means only that the body was not a BinaryDataObject; an empty XML element
            // still gives an empty string and goes on to the manager.
            string projectId = this.GetEntityId(dataObject);
            if (projectId != null)
            {
                int port = this.configurationServiceManager.GetOrCreateService(projectId);
                // For example, port 8081 gives the body "<Port>8081</Port>" with status 200.
                return new HandlerResult(new XElement("Port", port).ToString(), 200);
            }
            throw new Exception("Unable to get entity id (null)");
        }

        public HandlerResult Delete(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            throw new NotSupportedException();
        }

        public HandlerResult Read(IHttpRequest httpRequest, IRequestParameter parameter = null)
        {
            throw new NotSupportedException();
        }

        public HandlerResult Update(IHttpRequest httpRequest, IDataObject dataObject, IRequestParameter parameter = null)
        {
            throw new NotSupportedException();
        }
   
        /// <summary>
        ///     Gets the entity identifier.
        /// </summary>
        /// <param name="dataObject"> The data object. </param>
        /// <returns>Project identifier</returns>
        private string GetEntityId(IDataObject dataObject)
        {
            if (dataObject is BinaryDataObject binaryDataObject)
            {
                // Loads from the stream's current position; a body that is not well-formed XML
                // throws here instead of returning null.
                XElement xmlDataDto = XElement.Load(binaryDataObject.Content);
                // Value joins the text of all descendants, so "<Id>abc</Id>" gives "abc".
                return xmlDataDto.Value;
            }
            Log.Fatal($"Failed to get entity id of {dataObject}");
            return null;
        }
    }
}

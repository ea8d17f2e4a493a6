/*
 * Sends every service call to a single connector whose base address is reset from the current
 * settings on each call. As a result, a change to the configured service URI takes effect on the
 * next request without rebuilding this object. One connector is made at construction, and every
 * read, create, update and delete goes through it.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Autofac.Core;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    public class CurrentSelectedServiceProvider : ICurrentSelectedServiceProvider, IServiceConnector
    {
        private readonly IGenericFactory genericFactory;
        private readonly IServiceConnector serviceConnector;

        /// <summary>
        /// The connector is created once here and then reused. Only its BaseUri changes later.
        /// </summary>
        public CurrentSelectedServiceProvider(IGenericFactory componentGenericFactory)
        {
            this.genericFactory = componentGenericFactory;
            serviceConnector = this.genericFactory.Create<IServiceConnector>();
        }

        /// <summary>
        /// The base address always comes from the settings; assigning it here throws
        /// NotSupportedException.
        /// </summary>
        public Uri BaseUri
        {
            get { return GetCurrentService().BaseUri; }
            set { throw new NotSupportedException(); }
        }

        public string User { get { return GetCurrentService().User; } }

        public string Password { get { return GetCurrentService().Password; } }

        public IServiceResponse Read(string uri)
        {
            return GetCurrentService().Read(uri);
        }

        public IServiceResponse Update(string uri, XDocument xmlFile)
        {
            return GetCurrentService().Update(uri, xmlFile);
        }

        public IServiceResponse Update(string uri, XElement xmlFile)
        {
            return GetCurrentService().Update(uri, xmlFile);
        }

        public IServiceResponse Delete(string uri)
        {
            return GetCurrentService().Delete(uri);
        }

        public IServiceResponse Create(string uri, XElement element)
        {
            return GetCurrentService().Create(uri, element);
        }

        public IServiceResponse Create(string uri)
        {
            return GetCurrentService().Create(uri);
        }

        public IServiceResponse Create(string uri, Stream inputStream, string contentType, IRequestCancellationToken requestCancellationToken, int timeout)
        {
            return GetCurrentService().Create(uri, inputStream, contentType, requestCancellationToken, timeout);
        }

        public IServiceResponse Create(string operationUrl, Stream inputStream, string applicationXml, CancellationTokenSource requestCancellationToken, int timeout)
        {
            return GetCurrentService().Create(operationUrl, inputStream, applicationXml, requestCancellationToken, timeout);
        }

        public Stream ReadAsStream(string uri)
        {
            return GetCurrentService().ReadAsStream(uri);
        }

        public void SimpleDelete(string uri)
        {
            GetCurrentService().SimpleDelete(uri);
        }

        /// <summary>
        /// Reads the settings model from the factory each time and turns ServiceUri into a Uri,
        /// which throws if the value is null or not a valid absolute URI. It then rebases the
        /// shared connector before returning it, so calls that run at the same time all act on that
        /// one mutated instance.
        /// </summary>
        private IServiceConnector GetCurrentService()
        {
            var settings = genericFactory.Create<ISettingsModel>();

            Uri uri = new Uri(settings.ServiceUri);

            this.serviceConnector.BaseUri = uri;

            return this.serviceConnector;
        }
    }
}

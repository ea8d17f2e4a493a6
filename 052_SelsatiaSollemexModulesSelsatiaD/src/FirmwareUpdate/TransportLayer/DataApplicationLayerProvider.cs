/*
 * Builds XML-RPC clients for firmware-update traffic, using the credentials and application
 * settings given at construction. Each CreateXmlRpc call makes a new proxy through
 * XmlRpcClientController and wraps it in XmlRpcExceptionWrapper, so that call failures carry the
 * device URL.
 */
using System;
using System.Net;

using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer
{
    public class DataApplicationLayerProvider : IDataApplicationLayerProvider
    {
        private readonly IApplicationSettings applicationSettings;
        public DataApplicationLayerProvider(ICredentials credentials, IApplicationSettings applicationSettings)
        {
            this.applicationSettings = applicationSettings;
            Credentials = credentials;
        }

        private ICredentials Credentials { get; }

        public IXmlRpcClient CreateXmlRpc(Uri url, int webRequestTimeoutInMs)
        {
            // The URL is passed as a string to the proxy, while the wrapper keeps the Uri for its
            // error messages; url must be non-null.
            var xmlRpc = XmlRpcClientController.Create(url.ToString(), Credentials, webRequestTimeoutInMs, applicationSettings);
            return new XmlRpcExceptionWrapper(url, xmlRpc);
        }
    }
}

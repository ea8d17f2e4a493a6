/*
 * Creates a proxy for IGipsDeviceXmlRpcProxy with XML-RPC.NET's XmlRpcProxyGen and sets its URL,
 * HTTP credentials and timeout in milliseconds.
 */
using System.Net;
using CookComputing.XmlRpc;

using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
    public class XmlRpcClientController
    {
        public static IGipsDeviceXmlRpcProxy Create(string url, ICredentials httpAuthenticationCredentials, int timeout, IApplicationSettings applicationSettings)
        {
            var xmlRpcClient = (IGipsDeviceXmlRpcProxy)XmlRpcProxyGen.Create(typeof(IGipsDeviceXmlRpcProxy));

            xmlRpcClient.Url = url;
            xmlRpcClient.Credentials = httpAuthenticationCredentials;
            xmlRpcClient.Timeout = timeout;

            // A WebProxy with no address sends requests directly to the device instead of through
            // the default system proxy.
            if (applicationSettings.IgnoreProxyForDeviceCommunication)
            {
                xmlRpcClient.Proxy = new WebProxy();
            }

            return xmlRpcClient;
        }
    }
}

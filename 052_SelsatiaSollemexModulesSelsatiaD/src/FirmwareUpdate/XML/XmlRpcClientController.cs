/*
 * Builds XML-RPC client proxies for the device interface with XmlRpcProxyGen, setting the endpoint
 * URL and timeout. One overload also sets HTTP credentials. Every call creates a new proxy.
 */
using System.Net;
using CookComputing.XmlRpc;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML
{
    public class XmlRpcClientController
    {
        public static IGipsDeviceXmlRpcProxy Create(string url,
            int timeout)
        {
            var serverProxy = (IGipsDeviceXmlRpcProxy) XmlRpcProxyGen.Create(typeof (IGipsDeviceXmlRpcProxy));
            serverProxy.Url = url;
            serverProxy.Timeout = timeout;

            return serverProxy;
        }

        public static IGipsDeviceXmlRpcProxy Create(string url,
            NetworkCredential httpAuthenticationCredentials,
            int timeout)
        {
            var serverProxy = (IGipsDeviceXmlRpcProxy)XmlRpcProxyGen.Create(typeof(IGipsDeviceXmlRpcProxy));
            serverProxy.Url = url;
            // The credentials are sent for HTTP authentication on each call made through this
            // proxy.
            serverProxy.Credentials = httpAuthenticationCredentials;
            serverProxy.Timeout = timeout;

            return serverProxy;
        }
    }
}

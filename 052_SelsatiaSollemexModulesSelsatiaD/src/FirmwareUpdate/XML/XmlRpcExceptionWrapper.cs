using System;
using CookComputing.XmlRpc;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML
{
    /// <summary>
    /// Wraps every call error in an Exception whose message is the device URL, so logs show which
    /// device failed.
    /// </summary>
    public class XmlRpcExceptionWrapper : IXmlRpcClient, IXmlRpc
    {
        private readonly Uri url;
        private readonly IXmlRpc xmlRpcInterface;

        public Uri Url
        {
            get { return url; }
        }

        public XmlRpcExceptionWrapper(Uri url, IXmlRpc xmlRpcInterface)
        {
            this.url = url;
            this.xmlRpcInterface = xmlRpcInterface;
        }

        public void Dispose()
        {
            // Don't call Dispose on xmlRpcInterface.
            // This would cause the immediate finalization of the client proxy.
            // Just leave it to the garbage collection. 
        }

        /// <exception cref="Exception">Any error of the call, with the URL as message; device faults are passed as inner <see cref="XmlRpcGipsDeviceException"/>.</exception>
        public string Invoke(string serialNumber, string serviceId, string data)
        {
            try
            {
                return xmlRpcInterface.Invoke(serialNumber, serviceId, data);
            }
            catch (XmlRpcFaultException e)
            {
                // Device faults keep their code and text in an inner XmlRpcGipsDeviceException.
                throw new Exception(Url.ToString(), new XmlRpcGipsDeviceException(serialNumber, serviceId, e.FaultCode, e.FaultString, e));
            }
            catch (Exception ex)
            {
                throw new Exception(Url.ToString(), ex);
            }
        }
    }
}

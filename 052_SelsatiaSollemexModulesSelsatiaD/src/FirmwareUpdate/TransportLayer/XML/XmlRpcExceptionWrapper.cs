/*
 * Forwards Invoke to an inner XML-RPC interface and rewraps any exception in a plain Exception
 * whose message is the target URL, so callers can tell which device failed. XML-RPC faults also
 * gain an XmlRpcGipsDeviceException as the inner exception, carrying the fault code and string.
 */
using System;

using CookComputing.XmlRpc;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
    public class XmlRpcExceptionWrapper : IXmlRpcClient, IXmlRpc
    {
        private readonly Uri url;
        private readonly IXmlRpc xmlRpcInterface;

        public XmlRpcExceptionWrapper(Uri url, IXmlRpc xmlRpcInterface)
        {
            this.url = url;
            this.xmlRpcInterface = xmlRpcInterface;
        }

        public Uri Url => url;

        /// <summary>
        /// Does nothing; the inner interface is not disposed.
        /// </summary>
        public void Dispose()
        {
        }

        public string Invoke(string serialNumber, string serviceId, string data)
        {
            try
            {
                return xmlRpcInterface.Invoke(serialNumber, serviceId, data);
            }
            catch (XmlRpcFaultException ex)
            {
                // The constructor of XmlRpcGipsDeviceException throws ArgumentNullException when
                // serialNumber, serviceId or the fault string is null, and that exception would
                // then surface instead.
                throw new Exception(url.ToString(), new XmlRpcGipsDeviceException(serialNumber, serviceId, ex.FaultCode, ex.FaultString, ex));
            }
            catch (Exception ex)
            {
                throw new Exception(url.ToString(), ex);
            }
        }
    }
}

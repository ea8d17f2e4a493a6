/*
 * Answers XML-RPC invocations with fixed results and never contacts a device. A firmware
 * description request gets a serialized ResetNeeded response. Each file fragment is answered with
 * WriteSuccessful after a 1 ms sleep. Any other service id gets an empty string.
 */
using System;
using Selsatia.Gips.Device.DefaultImplementationXml.Firmware;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using System.Threading;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.Mockups
{
    public class XmlRpcClientDummy : IXmlRpcClient, IXmlRpc
    {
        public Uri Url
        {
            // RelativeOrAbsolute lets the scheme-less text be accepted as a relative URI; a new
            // instance is built on each read.
            get { return new Uri("dummy/url", UriKind.RelativeOrAbsolute); }
        }

        public string Invoke(string serialNumber,
            string serviceId, 
            string data)
        {
            if (serviceId.Equals(GipsDefinitions.XmlRpcSendFirmwareDescriptionServiceId))
            {
                var response = new FirmwareDescriptionResponse
                {
                    Result = FirmwareDescriptionResponseResult.ResetNeeded,
                };
                return response.Serialize(System.Text.Encoding.UTF8).ToString();
            }
            if (serviceId.Equals(GipsDefinitions.XmlRpcSendFirmwareFileFragmentServiceId))
            {
                Thread.Sleep(1);
                var response = new FileFragmentResponse
                {
                    Result = FileFragmentResponseResult.WriteSuccessful,
                };
                return response.Serialize(System.Text.Encoding.UTF8).ToString();
            }
            return string.Empty;
        }
    }
}

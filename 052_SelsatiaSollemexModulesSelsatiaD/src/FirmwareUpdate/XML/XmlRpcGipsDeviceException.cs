/*
 * Carries a fault returned by a device's XML-RPC call, keeping the serial number, service id,
 * fault code and fault text as properties as well as in the message.
 */
using System;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML
{
    public class XmlRpcGipsDeviceException : ExpectedException
    {
        /// <summary>
        /// The message is formatted before the null checks run, for example "Serial number=S
        /// Service-ID=I: Fault=3 (text)". A null serial number, service id or fault string then
        /// makes the constructor throw ArgumentNullException. Any int is accepted as the fault
        /// code.
        /// </summary>
        public XmlRpcGipsDeviceException(string serialNumber,
            string serviceId,
            int faultcode, 
            string faultstring, 
            Exception innerException)
            : base(string.Format("Serial number={0} Service-ID={1}: Fault={2} ({3})",
                serialNumber,
                serviceId,
                faultcode,
                faultstring),
                innerException)
        {
            if (serialNumber == null)
            {
                throw new ArgumentNullException("serialNumber");
            }
            if (serviceId == null)
            {
                throw new ArgumentNullException("serviceId");
            }
            if (faultstring == null)
            {
                throw new ArgumentNullException("faultstring");
            }

            SerialNumber = serialNumber;
            ServiceId = serviceId;

            Faultcode = faultcode;
            Faultstring = faultstring;
        }

        public int Faultcode { get; set; }

        public string Faultstring { get; set; }

        public string SerialNumber { get; private set; }

        public string ServiceId { get; private set; }
    }
}

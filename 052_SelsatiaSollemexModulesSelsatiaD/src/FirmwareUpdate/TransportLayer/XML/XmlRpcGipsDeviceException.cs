/*
 * Describes an XML-RPC fault returned by a device: its serial number, service ID, fault code and
 * fault string. The message joins all four, and the original exception is kept as the inner
 * exception. It derives from ExpectedException.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer.XML
{
    public class XmlRpcGipsDeviceException : ExpectedException, IXmlRpcGipsDeviceException
    {
        public XmlRpcGipsDeviceException(string serialNumber, string serviceId, int faultcode, string faultstring, Exception innerException)
            : base($"Serial number={serialNumber} Service-ID={serviceId}: Fault={faultcode} ({faultstring})", innerException)
        {
            // The base message is built before these checks run. Interpolation turns nulls into
            // empty text, so the checks decide whether the object is created at all.
            if (serialNumber == null)
            {
                throw new ArgumentNullException(nameof(serialNumber));
            }

            if (serviceId == null)
            {
                throw new ArgumentNullException(nameof(serviceId));
            }

            if (faultstring == null)
            {
                throw new ArgumentNullException(nameof(faultstring));
            }

            SerialNumber = serialNumber;
            ServiceId = serviceId;
            Faultcode = faultcode;
            Faultstring = faultstring;
        }

        /// <summary>
        /// Fault code and fault string stay settable after construction, while serial number and
        /// service ID are fixed once set.
        /// </summary>
        public int Faultcode { get; set; }

        public string Faultstring { get; set; }

        public string SerialNumber { get; private set; }

        public string ServiceId { get; private set; }
    }
}

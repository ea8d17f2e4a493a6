/*
 * Expected exception for a firmware version that matches no catalog item.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using Selsatia.Sollemex.Universal.Exceptions;

    public class MissingDeviceCatalogItemException : ExpectedException
    {
        /// <summary>
        /// The version goes into the message and into FirmwareVersion. A null version leaves a
        /// blank in the message.
        /// </summary>
        public MissingDeviceCatalogItemException(string firmwareVersion)
            : base(string.Format("catalog item with firmware version {0} not found", firmwareVersion))
        {
            FirmwareVersion = firmwareVersion;
        }

        public string FirmwareVersion { get; set; }
    }
}

/*
 * Signals that no catalog item matches a firmware version; the message includes the version, which
 * FirmwareVersion also exposes.
 */
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog
{
    public class MissingDeviceCatalogItemException : ExpectedException
    {
        public MissingDeviceCatalogItemException(string firmwareVersion)
            : base(string.Format("catalog item with firmware version {0} not found", firmwareVersion))
        {
            FirmwareVersion = firmwareVersion;
        }

        public string FirmwareVersion { get; set; }
    }
}

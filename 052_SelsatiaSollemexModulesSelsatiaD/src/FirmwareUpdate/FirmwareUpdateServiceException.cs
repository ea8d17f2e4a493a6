/*
 * Exception for firmware update service failures, built from a message and optionally the
 * exception that caused it.
 */
using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class FirmwareUpdateServiceException : Exception
    {
        public FirmwareUpdateServiceException(string message) : base(message)
        {
        }

        public FirmwareUpdateServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

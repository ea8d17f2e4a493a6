/*
 * Timeout error for firmware uploads based on ExpectedException. Both constructors put the
 * TimeSpan text in the message, and the second also appends the caller's message.
 */
using System;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class FirmwareUploadException : ExpectedException
    {
        public FirmwareUploadException(TimeSpan timeout)
            : base($"Timeout occured (Timeout={timeout})")
        {
        }

        public FirmwareUploadException(TimeSpan timeout, string message)
            : base($"Timeout occured [{timeout}]->{message}")
        {
        }
    }
}

/*
 * Exception type for this module, derived from ExpectedException, with empty, message, and
 * message-plus-inner-exception constructors.
 */
using System;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess
{
    public class SdaException : ExpectedException
    {
        public SdaException()
        {
        }

        public SdaException(string message)
            : base(message)
        {
        }

        public SdaException(string message, Exception exception)
            : base(message, exception)
        {
        }
    }
}

/*
 * Exception for a receive timeout whose message embeds the timeout value.
 */
using System;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Core.Exceptions
{
    public class ReceiveTimeoutException : ExpectedException
    {
        /// <summary>
        /// For example, a 5 second timeout with message "ack" produces "Timeout occured
        /// [00:00:05]-&gt;ack".
        /// </summary>
        public ReceiveTimeoutException(TimeSpan timeout, string message)
            : base(string.Format("Timeout occured [{0}]->{1}", timeout, message))
        {
        }

        public ReceiveTimeoutException(TimeSpan timeout)
            : base(string.Format("Timeout occured (Timeout={0})", timeout))
        {
        }
    }
}

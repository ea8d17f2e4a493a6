/*
 * Exception for connection timeouts whose message embeds the timeout and, where given, the URL. A
 * third constructor takes a caller-supplied message instead.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Exceptions
{
    public class ConnectionTimeoutException : Exception
    {
        /// <summary>
        /// The TimeSpan uses its default format, so thirty seconds appears as Timeout=00:00:30.
        /// </summary>
        public ConnectionTimeoutException(TimeSpan timeout, Uri url)
            : base($"Connection timeout occured (Timeout={timeout},Url={url})")
        {
        }

        public ConnectionTimeoutException(TimeSpan timeout)
            : base($"Connection timeout occured (Timeout={timeout})")
        {
        }

        public ConnectionTimeoutException(string message)
            : base(message)
        {
        }
    }
}

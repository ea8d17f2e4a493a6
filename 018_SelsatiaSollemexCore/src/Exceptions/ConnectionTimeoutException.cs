/*
 * Exception for a connection that ran out of time; its message records the timeout span and the
 * target URL.
 */
using System;

namespace Selsatia.Sollemex.Core.Exceptions
{
    public class ConnectionTimeoutException : Exception
    {
        public ConnectionTimeoutException(TimeSpan timeout, Uri url) :
            base(string.Format(
                "Connection timeout occured (Timeout={0},Url={1})",
                timeout, url))
        {
        }
    }
}

using System;

namespace Selsatia.Sollemex.Universal.Exceptions
{
    /// <summary>
    /// Device connection exception.
    /// </summary>
    public class CanNotConnectToDeviceException : ExpectedException
    {
        /// <summary>
        /// Set by both constructors and exposed read-only through Url.
        /// </summary>
        private readonly Uri url;

        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="url"> Gets connection URL.</param>
        public CanNotConnectToDeviceException(Uri url) : base($"Establising connection failed -> {url}")
        {
            // A null url is accepted; the message then ends in "-> ".
            this.url = url;
        }

        /// <summary>
        /// Exception constructor.
        /// </summary>
        /// <param name="uri">The Uri of the failed connection.</param>
        /// <param name="exception"> Gets connection URL.</param>
        public CanNotConnectToDeviceException(Uri uri, Exception exception) : base(
            $"Establising connection failed -> {uri}",
            exception)
        {
            url = uri;
        }

        /// <summary>
        /// Gets connection URL.
        /// </summary>
        public Uri Url => url;
    }
}

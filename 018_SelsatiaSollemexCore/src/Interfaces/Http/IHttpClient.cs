namespace Selsatia.Sollemex.Core.Interfaces.Http
{
    using System;
    using System.IO;
    using System.Threading;

    /// <summary>
    /// The HttpClient sends GET and POST requests. The contracts to these service calls are similar to those of the
    /// GDS service calls. The consumer of the HttpClient needs to parse the XML result and deserialize it.
    /// </summary>
    public interface IHttpClient
    {
        /// <summary>
        /// Sends a string as HTTP GET to the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>The result string.</returns>
        string Get(Uri url);

        /// <summary>
        /// Streams the specified delivery unit as HTTP POST to the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="data">The data.</param>
        /// <param name="contentType">Content-type</param>
        /// <param name="progressHandler">Action to call for updating progress.</param>
        /// <param name="cancellationToken">allows to cancel the transfers</param>
        void Post(Uri url, Stream data, string contentType, Action<object, UploadProgressEventArgs> progressHandler,
            CancellationToken cancellationToken);

        /// <summary>
        /// Sends an HTTP GET to the specified URL with the given read timeout.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="readTimeout">The read timeout.</param>
        /// <returns>The result string.</returns>
        string Get(Uri url, int readTimeout);

        /// <summary>
        /// Streams the specified data as HTTP POST to the specified URL and copies the response into a stream.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="data">The data.</param>
        /// <param name="contentType">Content-type</param>
        /// <param name="responseStream">The stream receiving the response.</param>
        /// <returns>The result code.</returns>
        int Post(Uri url, Stream data, string contentType, Stream responseStream);

        /// <summary>
        /// Sends an HTTP GET to the specified URL and returns the response as a stream.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>The response stream.</returns>
        Stream GetStream(Uri url);
    }
}

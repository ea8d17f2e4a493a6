/*
 * HTTP abstraction with two posts and two gets: a cancellable upload with progress callbacks, an
 * int-returning post that writes into a caller stream, a string get with a read timeout, and a
 * stream get.
 */
namespace Selsatia.Sollemex.Core.Contracts.Http
{
    using System;
    using System.IO;
    using System.Threading;

    public interface IHttpClient
    {
        void Post(Uri url, Stream data, string contentType, Action<object, IUploadProgressEventArgs> progressHandler, CancellationToken cancellationToken);

        string Get(Uri url, int readTimeout);

        int Post(Uri url, Stream data, string contentType, Stream responseStream);

        Stream GetStream(Uri url);
    }
}

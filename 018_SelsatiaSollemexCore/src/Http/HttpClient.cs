using System;
using System.IO;
using System.Net;
using System.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Core.Interfaces;

namespace Selsatia.Sollemex.Core.Http
{
    /// <summary>
    /// Blocking HTTP GET and POST over <see cref="WebRequest"/>. A status outside 2xx throws a
    /// <see cref="WebException"/>, except for the Post that returns the status code.
    /// </summary>
    public class HttpClient : IHttpClient
    {
        private const int BufferSize = 64 * 1024;

        public void Post(Uri url, Stream data, string contentType, Action<object, IUploadProgressEventArgs> progressHandler, CancellationToken cancellationToken)
        {
            var request = CreateRequest(url, "POST", contentType);
            using (cancellationToken.Register(request.Abort))
            {
                using (var requestStream = request.GetRequestStream())
                {
                    var total = data.CanSeek ? data.Length : -1;
                    var sent = 0L;
                    var buffer = new byte[BufferSize];
                    int read;
                    while ((read = data.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        requestStream.Write(buffer, 0, read);
                        sent += read;
                        progressHandler?.Invoke(this, new UploadProgressEventArgs(sent, total));
                    }
                }

                request.GetResponse().Dispose();
            }
        }

        public string Get(Uri url, int readTimeout)
        {
            var request = CreateRequest(url, "GET", null);
            request.Timeout = readTimeout;
            request.ReadWriteTimeout = readTimeout;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        public int Post(Uri url, Stream data, string contentType, Stream responseStream)
        {
            var request = CreateRequest(url, "POST", contentType);
            using (var requestStream = request.GetRequestStream())
            {
                data.CopyTo(requestStream);
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)e.Response;
            }

            using (response)
            {
                response.GetResponseStream()?.CopyTo(responseStream);
                return (int)response.StatusCode;
            }
        }

        public Stream GetStream(Uri url)
        {
            var response = CreateRequest(url, "GET", null).GetResponse();
            var result = new MemoryStream();
            using (response)
            {
                response.GetResponseStream().CopyTo(result);
            }

            result.Position = 0;
            return result;
        }

        private static HttpWebRequest CreateRequest(Uri url, string method, string contentType)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            if (contentType != null)
            {
                request.ContentType = contentType;
            }

            return request;
        }
    }
}

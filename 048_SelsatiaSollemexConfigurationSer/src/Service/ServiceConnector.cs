/*
 * Gives synchronous create, read, update and delete calls against a REST service that exchanges
 * XML, joining relative paths to BaseUri. Most calls share one cached IHttpClientAsync built by
 * the injected factory with a Basic authorization header. They start the asynchronous request,
 * block on it, and turn accepted statuses into a ServiceResponse. Other statuses become an
 * HttpStatusCodeException, usually wrapped in a ServiceConnectorException. Read retries transport
 * failures before it looks at the status, and the stream-upload Create uses HttpWebRequest
 * instead, so that a RequestCancellationToken can abort it. ServiceConnectorLogging wraps any
 * IServiceConnector and logs results marked as not valid.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Exceptions;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using EventType = Selsatia.Sollemex.Universal.Types.EventType;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    using System.Globalization;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using System.Web;
    using System.Xml.Linq;

    public class ServiceConnector : IServiceConnector
    {
        /// <summary>
        /// Also used by the nested ServiceConnectorLogging decorator, so its errors are logged
        /// under this class's logger.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ServiceConnector));
        /// <summary>
        /// Source of the user name and password, looked up by BaseUri with the authentication type
        /// "base"; BaseUri must be set before either is read.
        /// </summary>
        private readonly ICredentials credentials;
        /// <summary>
        /// Factory for the HTTP client, called with the credentials, a 120-second timespan, the
        /// Basic header and true; CreateHttpClient calls it again only when the user name changes.
        /// </summary>
        private readonly Func<ICredentials, TimeSpan, AuthenticationHeaderValue, bool, IHttpClientAsync> createHttpClientAsync;
        /// <summary>
        /// Cached password, filled on the first read of Password and not refreshed afterwards.
        /// </summary>
        private string password;
        /// <summary>
        /// The cached client and the user name it was built for; CreateHttpClient compares them to
        /// decide whether the client can be reused.
        /// </summary>
        private IHttpClientAsync httpClient;
        private string user;

        public ServiceConnector(
            ICredentials credentials,
            Func<ICredentials, TimeSpan, AuthenticationHeaderValue, bool, IHttpClientAsync> createHttpClientAsync)
        {
            this.credentials = credentials;
            this.createHttpClientAsync = createHttpClientAsync;
        }

        /// <summary>
        ///     Gets or sets the BaseUri .
        /// </summary>
        public Uri BaseUri { get; set; }

        /// <summary>
        /// Looked up once and then kept; if the credential store yields a null password, the lookup
        /// is repeated on the next read.
        /// </summary>
        public string Password => password ?? (password = credentials.GetCredential(BaseUri, "base").Password);

        /// <summary>
        /// Unlike Password, this is read from the credential store on every access, so a changed
        /// user name reaches the next request and makes CreateHttpClient build a new client.
        /// </summary>
        public string User => credentials.GetCredential(BaseUri, "base").UserName;

        /// <inheritdoc />
        public IServiceResponse Create(string uri, XElement element)
        {
            // Posts the element as application/xml and returns the parsed body for 200 or 201. Any
            // other status becomes an HttpStatusCodeException that carries the response text. The
            // catch below wraps it, like any transport error, in a ServiceConnectorException that
            // keeps only the inner message.
            var resourceUri = this.AddBaseUri(uri);

            try
            {
                // Passes the password field rather than the property; CreateHttpClient reads the
                // property when the field is still null.
                var asyncHttpClient = this.CreateHttpClient(credentials, this.User, this.password);

                // The stream must stay open until the post has finished, which is why the wait
                // happens inside this using block.
                using (Stream stream = new MemoryStream())
                {
                    var request = this.PostAsync(stream, element, asyncHttpClient, resourceUri);
                    // Blocks the caller; a failed request surfaces here as an AggregateException
                    // and is wrapped by the catch below.
                    request.Wait();
                    var response = request.Result;

                    var statusCode = response.StatusCode;
                    if (statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.Created)
                    {
                        var resultStream = this.GetStreamResultFromResponseMessage(response);
                        var xml = XDocument.Load(resultStream);
                        return new ServiceResponse(xml.Root, true);
                    }

                    throw new
                        HttpStatusCodeException((int)response.StatusCode,
                            "Invalid status code! (POST " + resourceUri + ") - The error was: " + new StreamReader(this.GetStreamResultFromResponseMessage(response)).ReadToEnd());

                }
            }
            catch (Exception ex)
            {
                throw new ServiceConnectorException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Serializes the XML into the caller's stream and rewinds it, so the StreamContent sends
        /// the document from its first byte. The caller keeps ownership of the stream and must not
        /// dispose it before the returned task completes.
        /// </summary>
        public System.Threading.Tasks.Task<HttpResponseMessage> PostAsync(Stream stream, XElement xml, IHttpClientAsync asyncHttpClient, string resourceUri)
        {
            xml.Save(stream);
            stream.Position = 0;

            var content = new StreamContent(stream);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/xml");

            return asyncHttpClient.PostAsync(resourceUri, content);
        }

        /// <summary>
        /// Same steps as PostAsync but sends a PUT; Update uses it to replace a resource.
        /// </summary>
        public System.Threading.Tasks.Task<HttpResponseMessage> PutAsync(Stream stream, XElement xml, IHttpClientAsync asyncHttpClient, string resourceUri)
        {
            xml.Save(stream);
            stream.Position = 0;

            var content = new StreamContent(stream);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/xml");

            return asyncHttpClient.PutAsync(resourceUri, content);
        }

        /// <summary>
        /// Sends a request of the given method with no body. Its token comes from a new
        /// CancellationTokenSource that nothing cancels, so only the client itself can end a slow
        /// request.
        /// </summary>
        public Task<HttpResponseMessage> SendAsync(IHttpClientAsync asyncHttpClient, string resourceUri, HttpMethod httpMethod)
        {
            var request = new HttpRequestMessage(httpMethod, resourceUri);

            Log.Debug($"SendAsync: {httpMethod} -> {resourceUri}");
            return asyncHttpClient.SendAsync(request, HttpCompletionOption.ResponseContentRead, new CancellationTokenSource().Token);
        }

        /// <inheritdoc />
        public IServiceResponse Create(string uri)
        {
            // Posts with no body, so the URI alone drives the creation; a 200 or 201 body is
            // parsed as UTF-8 XML.
            var resourceUri = this.AddBaseUri(uri);

            try
            {
                var asyncHttpClient = this.CreateHttpClient(this.credentials, this.User, this.password);
                var request = this.SendAsync(asyncHttpClient, resourceUri, HttpMethod.Post);
                request.Wait();
                var response = request.Result;

                var statusCode = response.StatusCode;
                if (statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.Created)
                {
                    var resultStream = this.GetStreamResultFromResponseMessage(response);
                    var xml = Load(resultStream, Encoding.UTF8);
                    return new ServiceResponse(xml.Root, true);
                }

                throw new
                    HttpStatusCodeException((int)response.StatusCode,
                        "Invalid status code! (POST " + resourceUri + ")");

            }
            catch (Exception ex)
            {
                // Unlike the XElement overload, this wrapper records the URI and method, and a
                // non-success status reaches the caller as its inner exception.
                throw new ServiceConnectorException(resourceUri, HttpMethod.Post, ex);
            }
        }

        /// <inheritdoc />
        public IServiceResponse Create(string uri, Stream inputStream, string contentType, IRequestCancellationToken requestCancellationToken, int timeout)
        {
            // The token is checked first because it must be given the request before anything is
            // sent.
            if (requestCancellationToken == null)
            {
                throw new ArgumentNullException(nameof(requestCancellationToken));
            }

            // The path is URL-encoded while slashes and the scheme separator are kept as they
            // are.
            var resourceUri = this.AddBaseUri(HttpUtility.UrlPathEncode(uri) ?? string.Empty);

            // HttpWebRequest is used here instead of the shared client, so the token can hold the
            // request and abort it.
            var request = (HttpWebRequest)WebRequest.Create(resourceUri);
            // Throws RequestCanceledException if the token was already canceled; this line is
            // outside the try, so that exception reaches the caller unwrapped.
            requestCancellationToken.Request = request;

            try
            {
                request.Method = "POST";
                request.ContentType = contentType;
                request.SendChunked = false;
                request.KeepAlive = true;
                request.Timeout = timeout;
                // HTTP/1.0 with chunking turned off, so the body goes out unchunked over a
                // kept-alive connection.
                request.ProtocolVersion = HttpVersion.Version10;

                // The Basic header is built by hand, so credentials go out with the first request
                // without waiting for a challenge; the NetworkCredential below covers any
                // challenge the server still sends.
                var credentialsToEncode = this.User + ":" + this.Password;
                var base64Credentials = Convert.ToBase64String(Encoding.Default.GetBytes(credentialsToEncode));
                request.Headers["Authorization"] = "Basic " + base64Credentials;
                request.Credentials = new NetworkCredential(this.User, this.Password);

                // The input is always rewound, so it must be seekable; it is copied into the
                // request in 4096-byte chunks.
                inputStream.Position = 0;
                inputStream.CopyTo(request.GetRequestStream(), 4096);

                // Error statuses such as 404 or 500 make GetResponse throw a WebException with
                // ProtocolError, which the first catch handles, so the checks below only see
                // success codes.
                var response = (HttpWebResponse)request.GetResponse();
                var statusCode = response.StatusCode;

                if (statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.Created)
                {
                    var stream = response.GetResponseStream();
                    if (stream != null)
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            // The whole body is parsed as a single element; an empty or non-XML
                            // body throws XmlException, which ends up wrapped in
                            // ServiceConnectorException.
                            return new ServiceResponse(XElement.Parse(reader.ReadToEnd() + string.Empty), true);
                        }
                    }

                    throw new
                        HttpStatusCodeException((int)response.StatusCode, "Invalid status code! (POST " + resourceUri + ")");
                }

                // Reached for other success codes, such as 202 or 204.
                throw new
                    HttpStatusCodeException((int)response.StatusCode, "Invalid status code! (POST " + resourceUri + ")");
            }
            catch (WebException we)
            {
                // An exception thrown inside this catch is not caught by the catch (Exception)
                // clause below, so cancellation, protocol errors and rethrown web failures reach
                // the caller unwrapped, while everything else from the try is wrapped.
                switch (we.Status)
                {
                    case WebExceptionStatus.RequestCanceled:
                        // Raised when Cancel on the token aborts the request while it is running.
                        throw new RequestCanceledException("Request '" + resourceUri + "' canceled", we);
                    case WebExceptionStatus.ProtocolError:
                        // The error body is included as plain text, whatever its format.
                        var response = (HttpWebResponse)we.Response;
                        throw new HttpStatusCodeException(
                            (int)response.StatusCode,
                            string.Format(
                                "Invalid status code! (POST {0}) - The error was: {1}",
                                resourceUri,
                                new StreamReader(response.GetResponseStream()).ReadToEnd()));
                    default:
                        throw;
                }
            }
            catch (Exception ex)
            {
                throw new ServiceConnectorException(resourceUri, HttpMethod.Post, ex);
            }
        }

        /// <inheritdoc />
        public IServiceResponse Create(string operationUrl, Stream inputStream, string applicationXml, CancellationTokenSource requestCancellationToken, int timeout)
        {
            // Adapts a CancellationTokenSource: canceling the source calls Cancel on the new
            // token. If the source is already canceled, Register runs Cancel at once, so the other
            // overload throws RequestCanceledException before sending anything.
            var cancellationToken = new RequestCancellationToken();
            requestCancellationToken.Token.Register(cancellationToken.Cancel);

            return this.Create(operationUrl, inputStream, applicationXml, cancellationToken, timeout);
        }

        /// <inheritdoc />
        public IServiceResponse Delete(string uri)
        {
            // Expects 200 with an XML body; 204 or any other status throws and is wrapped.
            // SimpleDelete handles the 204-without-body case.
            var resourceUri = this.AddBaseUri(uri);

            try
            {
                var asyncHttpClient = this.CreateHttpClient(this.credentials, this.User, this.password);
                var request = this.SendAsync(asyncHttpClient, resourceUri, HttpMethod.Delete);
                request.Wait();
                var response = request.Result;

                var statusCode = response.StatusCode;
                if (statusCode == HttpStatusCode.OK)
                {
                    var resultStream = this.GetStreamResultFromResponseMessage(response);
                    var xml = Load(resultStream, Encoding.UTF8);
                    return new ServiceResponse(xml.Root, true);
                }

                // The message names the URI as passed in, not the one with the base added.
                throw new
                    HttpStatusCodeException((int)statusCode,
                        "Invalid status code! (Url=" + uri + ")");

            }
            catch (Exception ex)
            {
                throw new ServiceConnectorException(resourceUri, HttpMethod.Delete, ex);
            }
        }

        /// <inheritdoc />
        public IServiceResponse Read(string uri)
        {
            // No try here: ReceivePendingResponse retries transport failures and then wraps them,
            // but a bad status throws HttpStatusCodeException unwrapped.
            var resourceUri = this.AddBaseUri(uri);

            var response = this.ReceivePendingResponse(resourceUri);

            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    {

                        using (Stream stream = new MemoryStream())
                        {
                            // The content is copied into a seekable memory stream and rewound
                            // before parsing; the element is fully built before the stream is
                            // disposed.
                            response.Content.CopyToAsync(stream).Wait();
                            stream.Position = 0;
                            return new ServiceResponse(XDocument.Load(stream).Root, true);
                        }
                    }

                // A missing resource is not an error here: it yields a response with no data and
                // IsValid false, which ServiceConnectorLogging logs.
                case HttpStatusCode.NotFound:
                    {
                        Log.Debug(response);

                        return new ServiceResponse(null, false);
                    }

                default:
                    {
                        Log.Debug(response);

                        throw new
                            HttpStatusCodeException((int)response.StatusCode,
                                "Invalid status code! (GET " + resourceUri + ")");
                    }
            }
        }

        /// <inheritdoc />
        public Stream ReadAsStream(string uri)
        {
            // For 200, returns the response body stream itself, and the caller owns and disposes
            // it; other statuses throw and are wrapped.
            var resourceUri = this.AddBaseUri(uri);

            try
            {
                var asyncHttpClient = this.CreateHttpClient(this.credentials, this.User, this.password);
                var uriForRead = this.AddBaseUri(uri);
                var request = this.SendAsync(asyncHttpClient, uriForRead, HttpMethod.Get);
                request.Wait();
                var response = request.Result;

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var resultStream = this.GetStreamResultFromResponseMessage(response);
                    return resultStream;
                }

                throw new
                    HttpStatusCodeException((int)response.StatusCode,
                        "Invalid status code! (GET " + resourceUri + ")");

            }
            catch (Exception ex)
            {
                throw new ServiceConnectorException(resourceUri, HttpMethod.Get, ex);
            }
        }

        /// <inheritdoc />
        public void SimpleDelete(string uri)
        {
            var resourceUri = this.AddBaseUri(uri);

            try
            {
                var asyncHttpClient = this.CreateHttpClient(this.credentials, this.User, this.password);
                var request = this.SendAsync(asyncHttpClient, resourceUri, HttpMethod.Delete);
                request.Wait();
                var response = request.Result;

                var statusCode = response.StatusCode;
                // Only 204 No Content counts as success, so a 200 with a body throws.
                if (statusCode == HttpStatusCode.NoContent)
                {
                    return;
                }

                throw new
                    HttpStatusCodeException((int)statusCode, "Invalid status code! (Url=" + uri + ")");

            }
            catch (Exception ex)
            {
                throw new ServiceConnectorException(resourceUri, HttpMethod.Delete, ex);
            }
        }

        /// <inheritdoc />
        public IServiceResponse Update(string uri, XDocument xmlFile)
        {
            // Forwards the root element; a document without a root reaches the null check below.
            return this.Update(uri, xmlFile.Root);
        }

        /// <inheritdoc />
        public IServiceResponse Update(string uri, XElement xmlFile)
        {
            // Arguments are checked before the base URI is added, so a null uri never reaches
            // AddBaseUri.
            if (xmlFile == null)
            {
                throw new ArgumentNullException(
                    "xmlFile",
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The xmlFile to update must not be null."));
            }

            if (uri == null)
            {
                throw new ArgumentNullException(
                    "uri",
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "If a resource shall be updated, a restful uri is needed."));
            }

            var resourceUri = this.AddBaseUri(uri);

            try
            {
                var asyncHttpClient = this.CreateHttpClient(this.credentials, this.User, this.password);
                using (Stream stream = new MemoryStream())
                {
                    var request = this.PutAsync(stream, xmlFile, asyncHttpClient, resourceUri);
                    request.Wait();
                    var result = request.Result;

                    // 200 returns the body as the updated resource; 404 returns a response with no
                    // data and IsValid false instead of throwing.
                    switch (result.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            {
                                var resultStream = this.GetStreamResultFromResponseMessage(result);
                                var xml = XDocument.Load(resultStream);

                                return new ServiceResponse(xml.Root, true);
                            }

                        case HttpStatusCode.NotFound:
                            {
                                return new ServiceResponse(null, false);
                            }

                        default:
                            {
                                throw new
                                    HttpStatusCodeException((int)result.StatusCode,
                                        "Invalid status code! (PUT " + resourceUri + ")");
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ServiceConnectorException(resourceUri, HttpMethod.Put, ex);
            }
        }

        /// <summary>
        /// The given encoding is a fallback, because StreamReader still honours a byte-order mark;
        /// disposing the reader also closes the response stream.
        /// </summary>
        private static XDocument Load(Stream inputStream, Encoding encoding)
        {
            using (var reader = new StreamReader(inputStream, encoding))
            {
                return XDocument.Load(reader);
            }
        }

        /// <summary>
        /// Blocks until the content stream is available and returns it open.
        /// </summary>
        private Stream GetStreamResultFromResponseMessage(HttpResponseMessage response)
        {
            var task = response.Content.ReadAsStreamAsync();
            task.Wait();

            return task.Result;
        }

        /// <summary>
        /// Retries only when getting a response throws, for example on connection failures or
        /// timeouts; any HTTP status, including 500, is returned at once. With the defaults, ten
        /// failed tries sleep one second between each, about nine seconds in all, and then the last
        /// failure is wrapped. With maxRetries of zero or less the loop never runs and null is
        /// returned.
        /// </summary>
        private HttpResponseMessage ReceivePendingResponse(string resourceUri, int maxRetries = 10, int waitTime = 1000)
        {
            int numberOfTries = 0;

            while (numberOfTries < maxRetries)
            {
                numberOfTries++;

                try
                {
                    var asyncHttpClient = CreateHttpClient(credentials, User, password);
                    // A relative or malformed resourceUri throws here and counts as a failed try.
                    var absoluteUri = new Uri(resourceUri, UriKind.Absolute);
                    Log.Debug($"ReceivePendingResponse {absoluteUri}");
                    // Result blocks and wraps any failure in an AggregateException, which the
                    // catch treats like any other error.
                    var response = asyncHttpClient.GetAsync(absoluteUri, HttpCompletionOption.ResponseContentRead, new CancellationTokenSource().Token).Result;

                    return response;
                }
                catch (Exception ex)
                {
                    Log.Debug("failed to get response", ex);

                    // There is no sleep after the last try; the failure is thrown at once.
                    if (numberOfTries == maxRetries)
                    {
                        throw new ServiceConnectorException(resourceUri, HttpMethod.Get, ex);
                    }

                    Thread.Sleep(waitTime);
                }
            }

            return null;
        }

        private string AddBaseUri(string targetUri)
        {
            // Any string that begins with "http" is treated as absolute and used unchanged; a
            // relative one is joined to the base with exactly one slash.
            if (targetUri.StartsWith("http"))
            {
                return targetUri;
            }
            else
            {
                return $"{BaseUri.ToString().TrimEnd('/')}/{targetUri.TrimStart('/')}";
            }
        }

        /// <summary>
        /// Returns the cached client unless there is none yet or the user name differs from the one
        /// it was built for. The password is read only when a new client is built, so a changed
        /// password alone keeps the old header. A null clientPassword falls back to the Password
        /// property. Example: user "a" with password "b" gives the header "Basic YTpi".
        /// </summary>
        private IHttpClientAsync CreateHttpClient(ICredentials clientCredentials, string clientUser, string clientPassword)
        {
            if (this.httpClient == null || this.user != clientUser)
            {
                var byteString = Encoding.ASCII.GetBytes(clientUser + ":" + (clientPassword ?? this.Password));
                var authenticationHeaderValue =
                    new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteString));

                this.httpClient = this.createHttpClientAsync(
                    clientCredentials,
                    TimeSpan.FromSeconds(120),
                    authenticationHeaderValue,
                    true);

                this.user = clientUser;
            }

            return this.httpClient;
        }

        /// <summary>
        /// Links a caller's cancellation to an HttpWebRequest. The lock orders Cancel against the
        /// Request setter: either the request is stored first and Cancel aborts it, or Cancel comes
        /// first and the setter throws, so the request is never sent. Cancel may be called more
        /// than once.
        /// </summary>
        public class RequestCancellationToken : IRequestCancellationToken
        {
            private readonly object memberMutex = new object();
            private bool canceled;
            private HttpWebRequest request;

            public RequestCancellationToken()
            {
                this.canceled = false;
            }

            public HttpWebRequest Request
            {
                get
                {
                    return this.request;
                }

                set
                {
                    lock (this.memberMutex)
                    {
                        if (this.canceled)
                        {
                            throw new RequestCanceledException(
                                "Request '" + value.RequestUri.OriginalString + "' canceled");
                        }

                        this.request = value;
                    }
                }
            }

            public void Cancel()
            {
                lock (this.memberMutex)
                {
                    this.canceled = true;
                    // Request is null until it is assigned; aborting a running HttpWebRequest
                    // makes it fail with WebExceptionStatus.RequestCanceled.
                    this.Request?.Abort();
                }
            }
        }

        /// <summary>
        /// Decorator
        /// </summary>
        internal class ServiceConnectorLogging : IServiceConnector
        {
            /// <summary>
            /// The wrapped connector, to which every member forwards. Results with IsValid false
            /// are logged as errors and still returned. Exceptions pass through without logging,
            /// and ReadAsStream and SimpleDelete are forwarded without any check.
            /// </summary>
            private readonly IServiceConnector decorated;


            public ServiceConnectorLogging(IServiceConnector decorated)
            {
                // Only directly wrapping another logging decorator is rejected, and the exception
                // message is just the parameter name.
                if (decorated is ServiceConnectorLogging)
                {
                    throw new ArgumentException(nameof(decorated));
                }

                this.decorated = decorated;
            }

            /// <summary>
            ///     Gets or sets the BaseUri .
            /// </summary>
            public Uri BaseUri
            {
                get
                {
                    return this.decorated.BaseUri;
                }

                set
                {
                    this.decorated.BaseUri = value;
                }
            }

            public string User => this.decorated.User;

            public string Password => this.decorated.Password;

            /// <inheritdoc />
            public IServiceResponse Read(string uri)
            {
                var result = this.decorated.Read(uri);

                // With ServiceConnector as the inner connector, invalid results come only from a
                // 404 in Read or Update; its other calls either return valid results or throw.
                if (result.IsValid == false)
                {
                    Log.Error($"Failed {result}");
                }

                return result;
            }

            /// <inheritdoc />
            public IServiceResponse Update(string uri, XDocument xmlFile)
            {
                var result = this.decorated.Update(uri, xmlFile);

                if (result.IsValid == false)
                {
                    Log.Error($"Failed {result}");
                }

                return result;
            }

            /// <inheritdoc />
            public IServiceResponse Update(string uri, XElement xmlFile)
            {
                var result = this.decorated.Update(uri, xmlFile);

                if (result.IsValid == false)
                {
                    Log.Error($"Failed {result}");
                }

                return result;
            }

            /// <inheritdoc />
            public IServiceResponse Delete(string uri)
            {
                var result = this.decorated.Delete(uri);

                if (result.IsValid == false)
                {
                    Log.Error($"Failed {result}");
                }

                return result;
            }

            /// <inheritdoc />
            public IServiceResponse Create(string uri, XElement element)
            {
                var result = this.decorated.Create(uri, element);

                if (result.IsValid == false)
                {
                    Log.Error($"Failed {result}");
                }

                return result;
            }

            public IServiceResponse Create(string uri)
            {
                var result = this.decorated.Create(uri);

                if (result.IsValid == false)
                {
                    Log.Error($"Failed {result}");
                }

                return result;
            }

            public IServiceResponse Create(string uri, Stream inputStream, string contentType, IRequestCancellationToken requestCancellationToken, int timeout)
            {
                var result = this.decorated.Create(uri, inputStream, contentType, requestCancellationToken, timeout);

                if (result.IsValid == false)
                {
                    Log.Error($"Failed {result}");
                }

                return result;
            }

            public IServiceResponse Create(string operationUrl, Stream inputStream, string applicationXml, CancellationTokenSource requestCancellationToken, int timeout)
            {
                var result = this.decorated.Create(operationUrl, inputStream, applicationXml, requestCancellationToken, timeout);

                if (result.IsValid == false)
                {
                    Log.Error($"Failed {result}");
                }

                return result;
            }

            public Stream ReadAsStream(string uri)
            {
                // Passed through without logging, because it returns no IServiceResponse to check.
                return this.decorated.ReadAsStream(uri);
            }

            /// <inheritdoc />
            public void SimpleDelete(string uri)
            {
                this.decorated.SimpleDelete(uri);
            }

        }
    }
}

/*
 * Sends HTTP GET requests through an SDA TCP proxy. It opens a TCP connection to the proxy on port
 * 443 and wraps it in TLS. Over that stream it sends a CONNECT request that names the target host
 * with the service id prefixed and carries basic credentials. It then requires a reply starting
 * with "HTTP/1.1 200 " before writing the GET on the same stream. Response text is accumulated and
 * passed to GetBody after every read, and GetBody uses the Content-Length or chunked
 * Transfer-Encoding header to decide when the body is complete. The disposed flag, set by Dispose,
 * is checked between reads by every loop, including the chunk decoder.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess
{
    internal class SdaHttpClient : ISdaHttpClient
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SdaHttpClient));
        /// <summary>
        /// Injected factories that CreateSslStream calls to build a new TCP client and TLS stream
        /// for each request.
        /// </summary>
        private readonly Func<Stream, bool, ISslStream> sslStreamCreator;
        private readonly Func<string, int, ITcpClient> tcpClientCreator;
        /// <summary>
        /// Supplies ServiceId, the SdaTcpProxy host name and CredentialsAsBase64 for the CONNECT
        /// request.
        /// </summary>
        private readonly ISdaApiClient sdaClient;
        /// <summary>
        /// Set only by Dispose and never reset. Once it is true, ReadSslResponse returns an empty
        /// string, so InitSecureTcpConnection throws SdaException for every later Get.
        /// </summary>
        private bool disposed;

        public SdaHttpClient(ISdaApiClient sdaClient, Func<Stream, bool, ISslStream> sslStreamCreator, Func<string, int, ITcpClient> tcpClientCreator)
        {
            this.sdaClient = sdaClient;
            this.sslStreamCreator = sslStreamCreator;
            this.tcpClientCreator = tcpClientCreator;
        }

        public string Get(Uri url)
        {
            // The value becomes both the read and the write timeout of the TLS stream used for the
            // whole request.
            return Get(url, 100000); //100 sec
        }

        public string Get(Uri url, int readTimeout)
        {
            var body = string.Empty;
            using (var sslStream = InitSecureTcpConnection(url, readTimeout))
            {
                var request = "GET " + url.AbsolutePath + " HTTP/1.1\r\n" +
                              $"Host: {url.Host}:{url.Port}\r\n" +
                              "\r\n";
                var data = Encoding.UTF8.GetBytes(request);
                sslStream.Write(data);
                sslStream.Flush();

                var sb = new StringBuilder();
                var buffer = new byte[2048];

                // The loop ends once GetBody reports a complete body, once the peer closes the
                // connection, or once Dispose sets the flag, in which case an empty string is returned.
                while (body.Length == 0 && !disposed)
                {
                    // A return value of 0 means the peer closed the stream. GetBody receives that
                    // as connectionClosed, so a body without length headers can still be returned.
                    var length = sslStream.Read(buffer, 0, buffer.Length);
                    sb.Append(Encoding.UTF8.GetString(buffer, 0, length));
                    // The whole accumulated text is parsed again on each pass. An empty result
                    // means "not complete yet" and keeps the loop going.
                    body = GetBody(sb.ToString(), length == 0);
                    if (length == 0)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }

                return body;
            }
        }

        public void Post(Uri url, Stream data, string contentType, Action<object, IUploadProgressEventArgs> progressHandler, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public int Post(Uri url, Stream data, string contentType, Stream responseStream)
        {
            throw new NotImplementedException();
        }

        public Stream GetStream(Uri url)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            disposed = true;
        }

        /// <summary>
        /// After this succeeds, the returned stream carries traffic to the target. Any other
        /// status, such as a 407 reply, throws with the full proxy response. So does an empty
        /// response, because it cannot start with the expected prefix.
        /// </summary>
        private ISslStream InitSecureTcpConnection(Uri url, int timeout)
        {
            var sslStream = CreateSslStream(url, timeout);
            var response = ReadSslResponse(sslStream);
            if (!response.StartsWith("HTTP/1.1 200 "))
            {
                throw new SdaException("The response does not return the expected code.\r\nExpected was 200 (OK) but returned was " + response);
            }

            return sslStream;
        }

        private ISslStream CreateSslStream(Uri url, int timeout)
        {
            // The CONNECT target is ServiceId.host:port. For example, ServiceId "svc" with host
            // "dev1" and port 80 gives "CONNECT svc.dev1:80 HTTP/1.1". The Host header names the
            // proxy itself.
            var request = $"CONNECT {sdaClient.ServiceId}.{url.Host}:{url.Port} HTTP/1.1\r\n" +
                          "Host: " + sdaClient.SdaTcpProxy + ":443\r\n" +
                          "Authorization: basic " + sdaClient.CredentialsAsBase64 + "\r\n" +
                          "\r\n";


            var client = tcpClientCreator.Invoke(sdaClient.SdaTcpProxy, 443);
            var sslStream = sslStreamCreator.Invoke(client.GetStream(), false);
            sslStream.ReadTimeout = timeout;
            sslStream.WriteTimeout = timeout;

            // The TLS handshake against the proxy host name must finish before the CONNECT request
            // is written, because that request travels inside TLS.
            sslStream.AuthenticateAsClient(sdaClient.SdaTcpProxy);
            sslStream.Write(Encoding.UTF8.GetBytes(request));
            sslStream.Flush();
            return sslStream;
        }

        private string ReadSslResponse(ISslStream sslStream)
        {
            var sb = new StringBuilder();
            var buffer = new byte[2048];

            // Reads until the blank line that ends the header block. Any body bytes read in the
            // same pass stay in the returned string.
            while (!sb.ToString().Contains("\r\n\r\n") && !disposed)
            {
                var length = sslStream.Read(buffer, 0, buffer.Length);
                // The proxy closed the stream. The partial text is returned and then fails the 200
                // check.
                if (length == 0)
                {
                    Log.Warn("The SDA connection returned an empty response.");
                    break;
                }
                sb.Append(Encoding.UTF8.GetString(buffer, 0, length));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string while the body is incomplete. With no Content-Length and no
        /// chunking, the rest of the text is returned only after the connection closes. A chunked
        /// body is decoded. Otherwise the text is returned once enough has arrived; for example,
        /// with bodyIndex 104 and Content-Length 10, that happens when the UTF-8 byte count reaches
        /// 114.
        /// </summary>
        private string GetBody(string content, bool connectionClosed)
        {
            var headerIndex = content.IndexOf("\r\n\r\n", StringComparison.InvariantCulture);
            if (headerIndex >= 0)
            {
                var bodyIndex = headerIndex + 4;
                int contentLength;
                // A missing or non-numeric Content-Length counts as 0.
                contentLength = int.TryParse(GetHttpHeaderValue(content, "Content-Length"), out var contentLengthHeader)
                                    ? contentLengthHeader
                                    : 0;

                // The trimmed value must equal "chunked" exactly and case-sensitively.
                var isChunked = GetHttpHeaderValue(content, "Transfer-Encoding") == "chunked";

                if (contentLength == 0 && !isChunked)
                {
                    return connectionClosed ? content.Substring(bodyIndex) : string.Empty;
                }

                if (isChunked)
                {
                    //In a chunked body the length contains all chunk header sizes and is not usable for the start position detection
                    return DecodeChunkedBody(content.Substring(bodyIndex));
                }
                
                var byteCount = Encoding.UTF8.GetByteCount(content);
                var currentContentLength = content.Length - bodyIndex;
                
                if (byteCount - bodyIndex >= contentLength)
                {
                    // Returns all text after the header block, including anything received beyond
                    // Content-Length.
                    return content.Substring(bodyIndex, currentContentLength);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Each chunk is a hex size line, CRLF, the data, then CRLF, and a size of 0 ends the body.
        /// For example, "5\r\nhello\r\n0\r\n\r\n" reads size 5 at position 0, appends "hello",
        /// moves pos to 10, reads size 0 and returns "hello".
        /// </summary>
        private string DecodeChunkedBody(string content)
        {
            var result = string.Empty;
            var pos = 0;

            while (!disposed)
            {
                var crlf = content.IndexOf("\r\n", pos, StringComparison.InvariantCulture);
                if (crlf < 0)
                {
                    // A size line without its CRLF means more data is needed; the empty result
                    // makes Get read again.
                    return string.Empty;
                }
                var chunkSizeHex = content.Substring(pos, crlf - pos);
                var chunkSize = int.Parse(chunkSizeHex, System.Globalization.NumberStyles.HexNumber);

                var chunkDataPos = crlf + 2;
                // When the chunk data is incomplete, Get reads more, and the whole chunked body is
                // decoded again from the start on the next pass.
                if (content.Length < chunkDataPos + chunkSize)
                {
                    Log.Warn($"Calculated chunk size {chunkSize} does not match the found chunk soze {content.Length - chunkDataPos}.");
                    return string.Empty; //We currently do not support chunks withmore then one read, return empty and wait for the rest.
                }
                result += content.Substring(chunkDataPos, chunkSize);
                // Skips the data and the CRLF that follows it to reach the next size line.
                pos = chunkSize + chunkDataPos + 2;

                if (chunkSize == 0)
                {
                    return result;
                }
            }
            // Reached only after Dispose. Returns the chunks decoded so far.
            return result;
        }

        /// <summary>
        /// The name must follow a CRLF, so only whole header names at the start of a line match,
        /// case-insensitively. The value starts after CRLF, the name and the colon, which is
        /// name.Length + 3 characters, and leading spaces and tabs are trimmed.
        /// </summary>
        private string GetHttpHeaderValue(string content, string name)
        {
            var bodyPos = content.IndexOf("\r\n\r\n", StringComparison.InvariantCulture);
            var namePos = content.IndexOf("\r\n" + name + ":", StringComparison.InvariantCultureIgnoreCase);

            if (namePos < 0)
            {
                return string.Empty;
            }
            var valuePos = namePos + name.Length + 3;
            var crlf = content.IndexOf("\r\n", valuePos, StringComparison.InvariantCulture);
            if (crlf < 0)
            {
                return string.Empty;
            }
            // A match whose line ends after the header block lies in the body and is ignored.
            if (crlf > bodyPos)
            {
                return string.Empty;
            }

            return content.Substring(valuePos, crlf - valuePos).TrimStart(' ', '\t');
        }
    }
}

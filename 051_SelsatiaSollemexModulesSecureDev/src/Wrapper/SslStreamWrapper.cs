/*
 * Wraps a single System.Net.Security.SslStream behind the ISslStream interface, so callers depend
 * on the interface rather than on the concrete TLS stream. Each constructor creates that stream
 * with the matching SslStream overload. Every property and method passes straight through to it,
 * so behavior, exceptions and threading rules are those of SslStream. A caller must authenticate
 * first, as client or server, through the synchronous, Begin/End or task-based methods, and only
 * then read or write. Closing or disposing the wrapper disposes the inner SslStream.
 */
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using System;
using System.IO;
using System.Net.Security;
using System.Runtime.Remoting;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper
{
    public class SslStreamWrapper : ISslStream
    {
        /// <summary>
        /// The only state. It is created once in a constructor and never replaced, so every member
        /// acts on the same TLS session.
        /// </summary>
        private readonly SslStream sslStream;

        /// <summary>
        /// Full overload. The validation callback decides whether the remote certificate is
        /// accepted, the selection callback picks the local certificate, and the encryption policy
        /// is passed through as given.
        /// </summary>
        public SslStreamWrapper(Stream innerStream, bool leaveInnerStreamOpen, RemoteCertificateValidationCallback userCertificateValidationCallback, LocalCertificateSelectionCallback userCertificateSelectionCallback, EncryptionPolicy encryptionPolicy)
        {
            sslStream = new SslStream(innerStream, leaveInnerStreamOpen, userCertificateValidationCallback, userCertificateSelectionCallback, encryptionPolicy);
        }

        /// <summary>
        /// Same as the full overload but without an encryption policy argument, so SslStream
        /// applies its default policy.
        /// </summary>
        public SslStreamWrapper(Stream innerStream, bool leaveInnerStreamOpen, RemoteCertificateValidationCallback userCertificateValidationCallback, LocalCertificateSelectionCallback userCertificateSelectionCallback)
        {
            sslStream = new SslStream(innerStream, leaveInnerStreamOpen, userCertificateValidationCallback, userCertificateSelectionCallback);
        }

        /// <summary>
        /// Takes only a validation callback. Without a selection callback, SslStream chooses the
        /// local certificate itself.
        /// </summary>
        public SslStreamWrapper(Stream innerStream, bool leaveInnerStreamOpen, RemoteCertificateValidationCallback userCertificateValidationCallback)
        {
            sslStream = new SslStream(innerStream, leaveInnerStreamOpen, userCertificateValidationCallback);
        }

        /// <summary>
        /// When leaveInnerStreamOpen is false, disposing this wrapper also closes innerStream. When
        /// it is true, the caller keeps ownership of innerStream and must close it.
        /// </summary>
        public SslStreamWrapper(Stream innerStream, bool leaveInnerStreamOpen)
        {
            sslStream = new SslStream(innerStream, leaveInnerStreamOpen);
        }

        /// <summary>
        /// Uses the SslStream defaults: no callbacks, and the inner stream is closed together with
        /// the SslStream.
        /// </summary>
        public SslStreamWrapper(Stream innerStream)
        {
            sslStream = new SslStream(innerStream);
        }

        /// <summary>
        /// Channel binding information. It only has meaning after authentication has completed.
        /// </summary>
        public System.Net.TransportContext TransportContext => sslStream.TransportContext;

        /// <summary>
        /// Becomes true only after a successful handshake. The security properties that follow
        /// describe the negotiated session and have no meaning before that.
        /// </summary>
        public bool IsAuthenticated => sslStream.IsAuthenticated;

        /// <summary>
        /// True only when both sides presented certificates. On the server side this requires
        /// clientCertificateRequired in AuthenticateAsServer.
        /// </summary>
        public bool IsMutuallyAuthenticated => sslStream.IsMutuallyAuthenticated;

        public bool IsEncrypted => sslStream.IsEncrypted;

        public bool IsSigned => sslStream.IsSigned;

        /// <summary>
        /// Shows which authenticate method was used, client or server.
        /// </summary>
        public bool IsServer => sslStream.IsServer;

        public SslProtocols SslProtocol => sslStream.SslProtocol;

        /// <summary>
        /// Echoes the checkCertificateRevocation flag given to the authenticate call.
        /// </summary>
        public bool CheckCertRevocationStatus => sslStream.CheckCertRevocationStatus;

        /// <summary>
        /// Null when no local certificate was selected during the handshake.
        /// </summary>
        public X509Certificate LocalCertificate => sslStream.LocalCertificate;

        public X509Certificate RemoteCertificate => sslStream.RemoteCertificate;

        public CipherAlgorithmType CipherAlgorithm => sslStream.CipherAlgorithm;

        /// <summary>
        /// Strengths are key sizes in bits, as reported for the negotiated session.
        /// </summary>
        public int CipherStrength => sslStream.CipherStrength;

        public HashAlgorithmType HashAlgorithm => sslStream.HashAlgorithm;

        public int HashStrength => sslStream.HashStrength;

        public ExchangeAlgorithmType KeyExchangeAlgorithm => sslStream.KeyExchangeAlgorithm;

        public int KeyExchangeStrength => sslStream.KeyExchangeStrength;

        /// <summary>
        /// SslStream does not support seeking. This is false, and Length, Position, Seek and
        /// SetLength throw NotSupportedException.
        /// </summary>
        public bool CanSeek => sslStream.CanSeek;

        public bool CanRead => sslStream.CanRead;

        public bool CanTimeout => sslStream.CanTimeout;

        public bool CanWrite => sslStream.CanWrite;

        /// <summary>
        /// Echoes the constructor argument that decides whether disposal also closes the inner
        /// stream.
        /// </summary>
        public bool LeaveInnerStreamOpen => sslStream.LeaveInnerStreamOpen;

        /// <summary>
        /// Timeouts are in milliseconds and apply to the synchronous Read and Write calls.
        /// </summary>
        public int ReadTimeout 
        { 
            get => sslStream.ReadTimeout; 
            set => sslStream.ReadTimeout = value; 
        }

        public int WriteTimeout 
        { 
            get => sslStream.WriteTimeout; 
            set => sslStream.WriteTimeout = value; 
        }

        public long Length => sslStream.Length;

        public long Position 
        {
            get => sslStream.Position; 
            set => sslStream.Position = value; 
        }

        /// <summary>
        /// These three lifetime and remoting members come from MarshalByRefObject, the base of
        /// Stream in .NET Framework. They are passed through unchanged.
        /// </summary>
        public object GetLifetimeService()
        {
            return sslStream.GetLifetimeService();
        }

        public object InitializeLifetimeService()
        {
            return sslStream.InitializeLifetimeService();
        }

        public ObjRef CreateObjRef(Type requestedType)
        {
            return sslStream.CreateObjRef(requestedType);
        }

        /// <summary>
        /// Reads decrypted data from the current position to the end of the stream and writes it to
        /// destination. The other overloads only add a buffer size and a cancellation token.
        /// </summary>
        public Task CopyToAsync(Stream destination)
        {
            return sslStream.CopyToAsync(destination);
        }

        public Task CopyToAsync(Stream destination, int bufferSize)
        {
            return sslStream.CopyToAsync(destination, bufferSize);
        }

        public Task CopyToAsync(Stream destination, int bufferSize, CancellationToken cancellationToken)
        {
            return sslStream.CopyToAsync(destination, bufferSize, cancellationToken);
        }

        public void CopyTo(Stream destination)
        {
            sslStream.CopyTo(destination);
        }

        public void CopyTo(Stream destination, int bufferSize)
        {
            sslStream.CopyTo(destination, bufferSize);
        }

        /// <summary>
        /// Close and Dispose both release the SslStream. Through it they also release the inner
        /// stream, unless the wrapper was created with leaveInnerStreamOpen set to true.
        /// </summary>
        public void Close()
        {
            sslStream.Close();
        }

        public void Dispose()
        {
            sslStream.Dispose();
        }

        /// <summary>
        /// Pushes any buffered data through to the inner stream.
        /// </summary>
        public Task FlushAsync()
        {
            return sslStream.FlushAsync();
        }

        public Task FlushAsync(CancellationToken cancellationToken)
        {
            return sslStream.FlushAsync(cancellationToken);
        }

        /// <summary>
        /// Reads at most count bytes into buffer, starting at offset, and returns how many were
        /// read. Zero means the remote side closed the stream.
        /// </summary>
        public Task<int> ReadAsync(byte[] buffer, int offset, int count)
        {
            return sslStream.ReadAsync(buffer, offset, count);
        }

        public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return sslStream.ReadAsync(buffer, offset, count, cancellationToken);
        }

        /// <summary>
        /// Encrypts count bytes from buffer, starting at offset, and sends them through the inner
        /// stream.
        /// </summary>
        public Task WriteAsync(byte[] buffer, int offset, int count)
        {
            return sslStream.WriteAsync(buffer, offset, count);
        }

        public Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            return sslStream.WriteAsync(buffer, offset, count, cancellationToken);
        }

        /// <summary>
        /// Returns the next decrypted byte as a value from 0 to 255, or -1 at the end of the
        /// stream.
        /// </summary>
        public int ReadByte()
        {
            return sslStream.ReadByte();
        }

        public void WriteByte(byte value)
        {
            sslStream.WriteByte(value);
        }

        /// <summary>
        /// Runs the client handshake against targetHost, which is also the name the server
        /// certificate is checked against. A failed handshake throws to the caller.
        /// </summary>
        public void AuthenticateAsClient(string targetHost)
        {
            sslStream.AuthenticateAsClient(targetHost);
        }

        /// <summary>
        /// Lets the caller supply client certificates, restrict the allowed protocol versions and
        /// ask for revocation checking.
        /// </summary>
        public void AuthenticateAsClient(string targetHost, X509CertificateCollection clientCertificates, SslProtocols enabledSslProtocols, bool checkCertificateRevocation)
        {
            sslStream.AuthenticateAsClient(targetHost, clientCertificates, enabledSslProtocols, checkCertificateRevocation);
        }

        /// <summary>
        /// Each Begin call must be finished by passing its IAsyncResult to the matching End method
        /// on this same wrapper, because both calls reach the one SslStream.
        /// </summary>
        public IAsyncResult BeginAuthenticateAsClient(string targetHost, AsyncCallback asyncCallback, object asyncState)
        {
            return sslStream.BeginAuthenticateAsClient(targetHost, asyncCallback, asyncState);
        }

        public IAsyncResult BeginAuthenticateAsClient(string targetHost, X509CertificateCollection clientCertificates, SslProtocols enabledSslProtocols, bool checkCertificateRevocation, AsyncCallback asyncCallback, object asyncState)
        {
            return sslStream.BeginAuthenticateAsClient(targetHost, clientCertificates, enabledSslProtocols, checkCertificateRevocation, asyncCallback, asyncState);
        }

        public void EndAuthenticateAsClient(IAsyncResult asyncResult)
        {
            sslStream.EndAuthenticateAsClient(asyncResult);
        }

        /// <summary>
        /// Runs the server handshake and presents serverCertificate, which must come with an
        /// accessible private key.
        /// </summary>
        public void AuthenticateAsServer(X509Certificate serverCertificate)
        {
            sslStream.AuthenticateAsServer(serverCertificate);
        }

        public void AuthenticateAsServer(X509Certificate serverCertificate, bool clientCertificateRequired, SslProtocols enabledSslProtocols, bool checkCertificateRevocation)
        {
            sslStream.AuthenticateAsServer(serverCertificate, clientCertificateRequired, enabledSslProtocols, checkCertificateRevocation);
        }

        public IAsyncResult BeginAuthenticateAsServer(X509Certificate serverCertificate, AsyncCallback asyncCallback, object asyncState)
        {
            return sslStream.BeginAuthenticateAsServer(serverCertificate, asyncCallback, asyncState);
        }

        public IAsyncResult BeginAuthenticateAsServer(X509Certificate serverCertificate, bool clientCertificateRequired, SslProtocols enabledSslProtocols, bool checkCertificateRevocation, AsyncCallback asyncCallback, object asyncState)
        {
            return sslStream.BeginAuthenticateAsServer(serverCertificate, clientCertificateRequired, enabledSslProtocols, checkCertificateRevocation, asyncCallback, asyncState);
        }

        public void EndAuthenticateAsServer(IAsyncResult asyncResult)
        {
            sslStream.EndAuthenticateAsServer(asyncResult);
        }

        /// <summary>
        /// Task-based forms of the handshakes. Await the task before reading or writing.
        /// </summary>
        public Task AuthenticateAsClientAsync(string targetHost)
        {
            return sslStream.AuthenticateAsClientAsync(targetHost);
        }

        public Task AuthenticateAsClientAsync(string targetHost, X509CertificateCollection clientCertificates, SslProtocols enabledSslProtocols, bool checkCertificateRevocation)
        {
            return sslStream.AuthenticateAsClientAsync(targetHost, clientCertificates, enabledSslProtocols, checkCertificateRevocation);
        }

        public Task AuthenticateAsServerAsync(X509Certificate serverCertificate)
        {
            return sslStream.AuthenticateAsServerAsync(serverCertificate);
        }

        public Task AuthenticateAsServerAsync(X509Certificate serverCertificate, bool clientCertificateRequired, SslProtocols enabledSslProtocols, bool checkCertificateRevocation)
        {
            return sslStream.AuthenticateAsServerAsync(serverCertificate, clientCertificateRequired, enabledSslProtocols, checkCertificateRevocation);
        }

        public void SetLength(long value)
        {
            sslStream.SetLength(value);
        }

        public long Seek(long offset, SeekOrigin origin)
        {
            return sslStream.Seek(offset, origin);
        }

        public void Flush()
        {
            sslStream.Flush();
        }

        /// <summary>
        /// Blocking counterpart of ReadAsync, bounded by ReadTimeout.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            return sslStream.Read(buffer, offset, count);
        }

        /// <summary>
        /// Writes the whole buffer.
        /// </summary>
        public void Write(byte[] buffer)
        {
            sslStream.Write(buffer);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            sslStream.Write(buffer, offset, count);
        }

        /// <summary>
        /// Older asynchronous read pattern. EndRead returns the byte count, which is zero at the
        /// end of the stream.
        /// </summary>
        public IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback asyncCallback, object asyncState)
        {
            return sslStream.BeginRead(buffer, offset, count, asyncCallback, asyncState);
        }

        public int EndRead(IAsyncResult asyncResult)
        {
            return sslStream.EndRead(asyncResult);
        }

        public IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback asyncCallback, object asyncState)
        {
            return sslStream.BeginWrite(buffer, offset, count, asyncCallback, asyncState);
        }

        public void EndWrite(IAsyncResult asyncResult)
        {
            sslStream.EndWrite(asyncResult);
        }
    }
}

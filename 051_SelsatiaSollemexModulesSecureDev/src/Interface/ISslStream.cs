using System;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// An SSL stream over a TCP connection (SslStreamWrapper forwards to SslStream).
    /// </summary>
    public interface ISslStream : IDisposable
    {
        int ReadTimeout { get; set; }

        int WriteTimeout { get; set; }

        void AuthenticateAsClient(string targetHost);

        int Read(byte[] buffer, int offset, int count);

        void Write(byte[] buffer);

        void Flush();
    }
}

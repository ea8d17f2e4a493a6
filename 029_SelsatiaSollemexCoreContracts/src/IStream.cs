/*
 * Disposable stream wrapper offering cancellable async reads, copying to a file path or a memory
 * stream, and access to a Stream.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IStream : IDisposable
    {
        Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);
        void CopyToFile(string paramFilePath);
        Stream GetStream();
        void CopyTo(MemoryStream stream);
        MemoryStream ToMemoryStream();
    }
}

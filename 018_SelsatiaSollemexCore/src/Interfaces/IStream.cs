/*
 * Disposable wrapper offering asynchronous reads, copying to a file path, and access to a
 * System.IO Stream.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IStream : IDisposable
    {
        Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);

        void CopyToFile(string paramFilePath);

        Stream GetStream();
    }
}

/*
 * Reads from an underlying source either into a caller buffer or as a whole stream or file, with a
 * timeout, cancellation and progress reporting.
 */
namespace Selsatia.Sollemex.Core.Contracts.Http
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Selsatia.Sollemex.Universal.Interfaces.Progress;

    public interface IStreamService
    {
        Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);

    /// <summary>
    /// contentLenght is nullable, so the total length may be unknown when reading starts.
    /// </summary>
    Task<Stream> ReadStreamWithTimeoutAndProgress(long? contentLenght, int blockSize, TimeSpan timeout, CancellationToken cancellationToken, IProgress progress);

        /// <summary>
        /// Takes the same inputs as ReadStreamWithTimeoutAndProgress, but writes to filePath
        /// instead of returning a stream.
        /// </summary>
        Task WrtieStreamToFileWithTimeoutAndProgress(string filePath, long? contentLenght, int blockSize, TimeSpan timeout, CancellationToken cancellationToken, IProgress progress);
    }
}

using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Helper
{
  /// <summary>
  /// Service used for stream.
  /// </summary>
  public class StreamService : IStreamService
  {
    private readonly IStream stream;

    /// <summary>
    /// Initializes a new instance of the <see cref="StreamService"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="createStreamWrapper">The creation method of a <see cref="StreamWrapper"/></param>
    public StreamService(Stream stream, Func<Stream, IStream> createStreamWrapper) => this.stream = createStreamWrapper(stream);

    /// <summary>
    /// Reads a sequence of bytes asynchronously.
    /// </summary>
    /// <param name="buffer">The buffer.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="count">The count.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A Task&lt;System.Int32&gt; representing the asynchronous operation.</returns>
    public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) => this.stream.ReadAsync(buffer, offset, count, cancellationToken);

    /// <summary>
    /// Read the given stream completely and reports to a given progress.
    /// </summary>
    /// <param name="contentLenght">The length of the content.</param>
    /// <param name="blockSize">The block size</param>
    /// <param name="timeout">The timeout.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <param name="progress">The progress.</param>
    /// <returns></returns>
    public async Task<Stream> ReadStreamWithTimeoutAndProgress(
      long? contentLenght,
      int blockSize,
      TimeSpan timeout,
      CancellationToken cancellationToken,
      IProgress progress)
    {
      // The memory stream is returned undisposed; the caller owns it.
      MemoryStream memoryStream = new MemoryStream();
      await this.ReadWriteStream(memoryStream, contentLenght, blockSize, timeout, cancellationToken, progress).ConfigureAwait(false);
      // Rewound so the caller reads from the first byte instead of from the end left by writing.
      memoryStream.Seek(0L, SeekOrigin.Begin);
      return memoryStream;
    }

    /// <summary>
    /// Write the given stream to a file completely and reports to a given progress.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <param name="contentLenght">The length of the content.</param>
    /// <param name="blockSize">The block size</param>
    /// <param name="timeout">The timeout.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <param name="progress">The progress.</param>
    /// <returns></returns>
    public async Task WrtieStreamToFileWithTimeoutAndProgress(
      string filePath,
      long? contentLenght,
      int blockSize,
      TimeSpan timeout,
      CancellationToken cancellationToken,
      IProgress progress)
    {
      // FileMode.Create truncates an existing file, and FileShare.None keeps other handles out
      // until the copy ends. A read failure or timeout leaves a partial file behind.
      using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
        await this.ReadWriteStream(fileStream, contentLenght, blockSize, timeout, cancellationToken, progress).ConfigureAwait(false);
    }

    /// <summary>
    /// Reads the stream and write it to the output stream.
    /// </summary>
    /// <param name="output">The output.</param>
    /// <param name="contentLenght">The content lenght.</param>
    /// <param name="blockSize">The block size.</param>
    /// <param name="timeout">The timeout.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <param name="progress">The progress.</param>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    /// <exception cref="TimeoutException">Thrown if the timeout time expired.</exception>
    private async Task ReadWriteStream(
      Stream output,
      long? contentLenght,
      int blockSize,
      TimeSpan timeout,
      CancellationToken cancellationToken,
      IProgress progress)
    {
      long currentCompletedReadSize = 0;
      // An unknown length becomes 0, which switches progress reporting off instead of dividing by
      // zero.
      long inContentLenght = contentLenght ?? 0L;
      // blockSize must be positive. With 0, the first read returns 0 and the loop ends without
      // copying anything; a negative value throws here.
      byte[] buffer = new byte[blockSize];
      int currentReadSize;
      do
      {
        cancellationToken.ThrowIfCancellationRequested();
        Task<int> readTask = this.ReadAsync(buffer, 0, blockSize, cancellationToken);
        // The timeout applies to each block, not to the whole copy: every read gets a fresh delay,
        // so a slow but steady stream never times out.
        Task timeoutTask = Task.Delay(timeout, cancellationToken);
        if (await Task.WhenAny(readTask, timeoutTask).ConfigureAwait(false) == timeoutTask)
          throw new TimeoutException();
        currentReadSize = await readTask.ConfigureAwait(false);
        currentCompletedReadSize += currentReadSize;
        // The final zero-byte read writes nothing and ends the loop.
        await output.WriteAsync(buffer, 0, currentReadSize, cancellationToken).ConfigureAwait(false);
        // Example: 512 of 2048 bytes gives 512 * 100 / 2048 = 25. Multiplying in long before
        // dividing keeps precision. A stream longer than contentLenght reports values above 100.
        if (progress != null && inContentLenght > 0L && currentReadSize > 0)
          progress.Value = (int) (currentCompletedReadSize * 100L / inContentLenght);
      }
      while (currentReadSize > 0);
    }
  }
}

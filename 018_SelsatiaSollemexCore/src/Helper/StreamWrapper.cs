/*
 * Adapts a Stream to IStream and owns that stream, which Dispose closes.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Helper
{
  public class StreamWrapper(Stream stream) : IStream, IDisposable
  {
    private readonly Stream stream = stream;

    public Task<int> ReadAsync(
      byte[] buffer,
      int offset,
      int count,
      CancellationToken cancellationToken)
    {
      return this.stream.ReadAsync(buffer, offset, count, cancellationToken);
    }

    public void CopyToFile(string paramFilePath)
    {
      this.stream.Flush();
      // The stream is rewound after flushing, so the whole stream reaches the file, not just what
      // follows the current position.
      this.stream.Position = 0L;
      this.stream.CopyToFile(paramFilePath);
    }

    public Stream GetStream() => this.stream;

    public void CopyTo(MemoryStream stream)
    {
      // Copies from the start and rewinds again afterwards, so later readers see the full content.
      this.stream.Position = 0L;
      this.stream.CopyTo(stream);
      this.stream.Position = 0L;
    }

    /// <summary>
    /// A MemoryStream is returned itself after rewinding, so writes through the result change this
    /// stream. Any other stream goes through CloneStream instead.
    /// </summary>
    public MemoryStream ToMemoryStream() => this.stream is MemoryStream other ? SetPosition(other) : this.stream.CloneStream();

    private MemoryStream SetPosition(MemoryStream other)
    {
      other.Position = 0L;
      return other;
    }

    public void Dispose() => this.stream.Dispose();
  }
}

using System;
using System.IO;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using JetBrains.Annotations;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Keeps a full in-memory copy of an entry, so it can be read after the source archive is
    /// closed.
    /// </summary>
    public class MemoryFile : IFileAccessItem, IDisposable
    {
        private readonly MemoryStream memoryStream;

        /// <summary>
        /// The stream from zipEntry.Open() is read to the end but never disposed here.
        /// </summary>
        public MemoryFile(IFileAccessItem zipEntry) : this(zipEntry.FileName, zipEntry.Open())
        {
        }

        public MemoryFile(string fileName, Stream fileStream)
        {
            FileName     = fileName;
            memoryStream = CopyDisposableStream(fileStream);
        }

        public string  FileName { get; }

        /// <summary>
        /// Returns a new read-only stream over the content, which the caller owns; disposing it
        /// leaves this file's content readable, and each reader has its own position.
        /// </summary>
        public Stream Open()
        {
            return new MemoryStream(memoryStream.GetBuffer(), 0, (int)memoryStream.Length, false);
        }

        public void Dispose() => memoryStream?.Dispose();

        private static MemoryStream CopyDisposableStream(Stream fileStream)
        {
            var localMemoryStream = new MemoryStream();
            fileStream.CopyTo(localMemoryStream);
            return localMemoryStream;
        }
    }
}

/*
 * Loads a zip archive, from a file name or a stream, wholly into memory as MemoryFile entries
 * keyed by entry name. Initialize is the shared path: it opens the source through DotNet45Zip,
 * keeps the archive name and each entry that passes the optional filter, then disposes the source.
 * The entries can then be looked up, filtered, or written out again as a new zip stream or byte
 * array. Dispose releases each entry's buffer.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class MemoryArchiveFile : IFileAccess, IDisposable
    {
        private readonly IDictionary<string, IFileAccessItem> archiveFiles = new Dictionary<string, IFileAccessItem>();

        public MemoryArchiveFile(string archiveName, Predicate<string> filter = null) 
            => Initialize(() => DotNet45Zip.OpenStatic(archiveName), filter);

        /// <summary>
        /// The archive is opened with leaveOpen false, so disposing it also closes the caller's
        /// stream. This archive gets an empty name.
        /// </summary>
        public MemoryArchiveFile(Stream archiveStream, Predicate<string> filter = null) 
            => Initialize(() => new DotNet45Zip(new ZipArchive(archiveStream, ZipArchiveMode.Read, leaveOpen: false), string.Empty), filter);

        public string FileName { get; private set; }

        /// <summary>
        /// Returns null rather than throwing when no entry has exactly that name.
        /// </summary>
        public IFileAccessItem this[string fileName] => ContainsEntry(fileName) ? archiveFiles[fileName] : null;

        public void Dispose()
        {
            archiveFiles.Values.ForEach(archiveFile =>
            {
                (archiveFile as IDisposable)?.Dispose();
            });
            archiveFiles.Clear();
        }

        public IEnumerable<IFileAccessItem> GetEntries(Predicate<string> filter)
            => archiveFiles.Where(entry => filter(entry.Key)).Select(kvp => kvp.Value);

        public IEnumerable<IFileAccessItem> GetEntries() => archiveFiles.Values;

        public bool ContainsEntry(string fileName) => archiveFiles.ContainsKey(fileName);

        public void ExtractToDirectory(string path)
            => throw new NotImplementedException("currently not used nor supported");

        public MemoryStream ToStream()
        {
            var memoryStream = new MemoryStream();
            // leaveOpen true keeps the memory stream usable after the archive is disposed.
            // Disposing the archive is what finishes the zip data, so the stream is complete only
            // after this block ends.
            using (var zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Create, leaveOpen: true))
            {
                foreach (var archiveFile in archiveFiles.Values)
                {
                    using (var entry = zipArchive.CreateEntry(archiveFile.FileName, CompressionLevel.Optimal).Open())
                    using (var archiveStream = archiveFile.Open())
                    {
                        archiveStream.CopyTo(entry);
                    }
                }
            }

            memoryStream.Flush();
            // The position is left at the end, so a reader must seek back to zero first.
            return memoryStream;
        }

        public byte[] ToByteArray()
        {
            using (var memoryStream = ToStream())
                return memoryStream.ToArray();
        }

        private void Initialize(Func<IFileAccess> createFileAccess, Predicate<string> filter = null)
        {
            using (var zipArchive = createFileAccess())
            {
                FileName = zipArchive.FileName;
                // With no filter, every entry is kept.
                zipArchive.GetEntries(filter ?? (fileEntry => true)).ForEach(file =>
                {
                    // Add throws on a duplicate key, so two entries with the same name stop the
                    // load.
                    archiveFiles.Add(file.FileName, new MemoryFile(file));
                });
            }
        }
    }
}

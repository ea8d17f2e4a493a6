namespace Selsatia.Sollemex.Core.Commissioning.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Threading.Tasks;
    using Contracts.Device;
    using Contracts.Projects;
    using Interfaces.Services;
    using log4net;
    using SharpCompress.Common;
    using SharpCompress.Writers;
    using Universal.Extensions;
    using Universal.Logging;

    /// <summary>
    /// The project streaming service to filter streams of a project.
    /// </summary>
    internal class ProjectStreamingService : IProjectStreamingService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectStreamingService));
        private readonly IProjectFilter projectFilter;

        /// <summary>
        /// Constructor of the projectStreamingService.
        /// </summary>
        /// <param name="projectFilter">
        /// The project filter to reduce the content of a parstream.
        /// </param>
        public ProjectStreamingService(IProjectFilter projectFilter)
        {
            this.projectFilter = projectFilter;
        }

        /// <summary>
        /// Filters the content of a zip archive by removing some of its parts
        /// based on a device identifier.
        /// </summary>
        /// <param name="inputStream">
        /// The input stream of the zip archive.
        /// </param>
        /// <param name="device">
        /// The device to filter the content for.
        /// </param>
        /// <returns>
        /// A task containing a memory stream with the filtered content.
        /// </returns>
        public async Task<Stream> FilterProjectEntries(Stream inputStream, IPhysicalDeviceModel device)
        {
            try
            {
                // ReadProjectEntries disposes only its own copy, so this stream stays open for the
                // rewrite below.
                var clonedStream = await inputStream.CloneStreamAsync().ConfigureAwait(false);
                IDictionary<string, byte[]> parsedEntries = await ReadProjectEntries(clonedStream).ConfigureAwait(false);
                if (projectFilter.TryFilterVisuMaster(parsedEntries, out var entries, device?.Id?.Id))
                {
                    // The stream is rewound so the archive is read from its start.
                    clonedStream.Position = 0;
                    using (var outputStream = new MemoryStream())
                    {
                        using (IWriter writer = WriterFactory.Open(outputStream, ArchiveType.Zip, CompressionType.Deflate))
                        using (var readingZipStream = new ZipArchive(clonedStream, ZipArchiveMode.Read))
                        {
                            foreach (ZipArchiveEntry readingEntry in readingZipStream.Entries)
                            {
                                // A name is kept on an exact full-path match against the filtered
                                // list.
                                if (entries.Contains(readingEntry.FullName))
                                {
                                    Stream stream = readingEntry.Open();
                                    writer.Write(readingEntry.FullName, stream, DateTime.UtcNow);
                                }
                            }
                        }

                        // A copy is returned because outputStream is disposed when its using block
                        // ends.
                        return await outputStream.CloneStreamAsync().ConfigureAwait(false);
                    }
                }

                // When filtering reports false, the unfiltered copy is returned.
                return clonedStream;
            }
            catch (Exception e)
            {
                Log.Error($"Failed to write project stream.\n{e.Message}");
                // Any failure yields a null stream instead of an exception, so callers must check
                // for null.
                return await Task.FromResult((Stream)null).ConfigureAwait(false);
            }
        }

        public async Task<IVisualizationMetaData> GetVisualizationMetaData(Stream projectStream)
        {
            // Entries are null if the stream could not be read as a zip archive.
            IDictionary<string, byte[]> entries = await ReadProjectEntries(projectStream).ConfigureAwait(false);
            return projectFilter.GetVisualizationMetaData(entries);
        }

        /// <summary>
        /// Reads project entries of a given stream.
        /// </summary>
        /// <param name="inputStream">
        /// The stream to read the project entries from.
        /// </param>
        /// <returns>
        /// A dictionary with the key being the directory path inside the zip archive and the value being the content.
        /// </returns>
        private async Task<IDictionary<string, byte[]>> ReadProjectEntries(Stream inputStream)
        {
            try
            {
                using (var clonedStream = await inputStream.CloneStreamAsync().ConfigureAwait(false))
                {
                    IDictionary<string, byte[]> parsedContent = new Dictionary<string, byte[]>();
                    using (var readingZipStream = new ZipArchive(clonedStream, ZipArchiveMode.Read))
                    {
                        foreach (ZipArchiveEntry readingEntry in readingZipStream.Entries)
                        {
                            using (Stream stream = readingEntry.Open())
                            {
                                // The length is narrowed to int. An entry over int.MaxValue
                                // overflows to a negative size, the allocation throws, and the
                                // whole read returns null.
                                int fileLength = (int)readingEntry.Length;
                                var tempBuffer = new byte[fileLength];
                                int offset = 0;
                                int read;
                                // Reading stops at end of stream, so a short entry leaves trailing
                                // zero bytes in the buffer.
                                while (offset < fileLength && (read = stream.Read(tempBuffer, offset, fileLength - offset)) > 0)
                                {
                                    offset += read;
                                }

                                // With duplicate entry names the first wins, and later ones are
                                // read but discarded.
                                if (parsedContent.ContainsKey(readingEntry.FullName))
                                {
                                    Log.Warn($"The entry '{readingEntry.FullName}' already exists.");
                                    Log.Info($"First entry of '{readingEntry.FullName}' has the size of {parsedContent[readingEntry.FullName].Length} bytes.");
                                    Log.Info($"New entry of '{readingEntry.FullName}' has the size of {readingEntry.Length} bytes.");
                                    continue;
                                }

                                parsedContent.Add(readingEntry.FullName, tempBuffer);
                            }
                        }

                        return parsedContent;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error($"Failed to read project stream.\n{e.Message}");
                // Null on any failure, including a stream that is not a zip archive.
                return null;
            }
        }
    }
}

/*
 * Adapts ZipArchive to IZipFile and wraps each entry in DotNet45ZipEntry. Archives can be opened
 * from a path, from a file copied into memory, or from a caller's stream. The parameterless
 * instance holds no archive and serves only the instance Open methods. Every other member needs an
 * archive and throws NullReferenceException without one or after Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using log4net;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class DotNet45Zip : IZipFile
    {
        private readonly string name;
        private ZipArchive zipFile;

        public DotNet45Zip()
        {
        }

        public DotNet45Zip(ZipArchive archive, string name)
        {
            zipFile = archive;
            this.name = name;

            if (!string.IsNullOrEmpty(name))
            {
                // Takes the last path segment, so a path ending in "\data\a.zip" gives "a.zip".
                // Stream-based opens pass an empty name, which leaves ZipFileName null.
                ZipFileName = new DirectoryInfo(name).Name;
            }
        }

        public string FileName => name;

        public string Name => name;

        public string ZipFileName { get; }

        public IFileAccessItem this[string fileName]
        {
            get
            {
                var entry = zipFile.GetEntry(fileName);
                // A missing entry yields null rather than an exception, so callers must check the
                // result.
                return entry == null ? null : new DotNet45ZipEntry(entry);
            }
        }

        /// <summary>
        /// The file is copied fully into memory and its handle released, so the archive on disk
        /// stays unlocked. If TryOpenFile gives up and returns null, CopyTo throws
        /// NullReferenceException.
        /// </summary>
        public static IZipFile OpenInMemoryStatic(string filePath)
        {
            using (var inputStream = FileStreamHelper.TryOpenFile(filePath))
            {
                Stream memoryStream = new MemoryStream();
                inputStream.CopyTo(memoryStream);
                var result =  new DotNet45Zip(new ZipArchive(memoryStream, ZipArchiveMode.Read), filePath);
                inputStream.Close();
                return result;
            }
        }

        public static IZipFile OpenStatic(string filePath)
        {
            // OpenRead keeps the file open in Read mode until Dispose.
            return new DotNet45Zip(System.IO.Compression.ZipFile.OpenRead(filePath), filePath);
        }

        public static IZipFile OpenStatic(Stream stream, ZipArchiveMode mode = ZipArchiveMode.Read, bool leaveOpen = false)
        {
            return new DotNet45Zip(new ZipArchive(stream, mode, leaveOpen), string.Empty);
        }

        public bool ContainsEntry(string fileName)
        {
            return zipFile.GetEntry(fileName) != null;
        }

        public void ExtractToDirectory(string path)
        {
            zipFile.ExtractToDirectory(path);
        }

        /// <summary>
        /// ZipArchive allows new entries only in Create or Update mode, and throws
        /// NotSupportedException on an archive opened for reading.
        /// </summary>
        public IFileAccessItem CreateEntry(string fileName)
        {
            return new DotNet45ZipEntry(zipFile.CreateEntry(fileName));
        }

        public void Dispose()
        {
            // Nulling the field makes a second Dispose do nothing.
            zipFile?.Dispose();
            zipFile = null;
        }

        public IEnumerable<IFileAccessItem> GetEntries(Predicate<string> filter)
        {
            // The filter and wrapping run lazily, so each enumeration creates new DotNet45ZipEntry
            // objects.
            return zipFile.Entries
                .Where(entry => filter(entry.FullName))
                .Select(entry => new DotNet45ZipEntry(entry));
        }

        public IEnumerable<IFileAccessItem> GetEntries()
        {
            return GetEntries(_ => true);
        }

        public IFileAccess Open(string filePath)
        {
            return new DotNet45Zip(System.IO.Compression.ZipFile.OpenRead(filePath), filePath);
        }

        public IZipFile Open(Stream stream, ZipArchiveMode mode, bool leaveOpen = false)
        {
            return new DotNet45Zip(new ZipArchive(stream, mode, leaveOpen), string.Empty);
        }

        public class DotNet45ZipEntry : IFileAccessItem
        {
            private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DotNet45ZipEntry));

            private readonly ZipArchiveEntry entry;

            public DotNet45ZipEntry(ZipArchiveEntry entry)
            {
                this.entry = entry;
            }

            public string FileName => entry.FullName;

            public Stream Open()
            {
                // The caller owns and disposes the returned stream.
                return entry.Open();
            }
        }
    }
}

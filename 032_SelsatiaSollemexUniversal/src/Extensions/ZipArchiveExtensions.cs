using System.IO;
using System.IO.Compression;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class ZipArchiveExtensions
    {
        /// <summary>
        /// Adds a log file as an entry. Unlike ZipFileExtensions.CreateEntryFromFile the file is
        /// opened for shared writing, so the log that the logger still holds open can be read.
        /// </summary>
        public static ZipArchiveEntry CreateEntryFromLogFile(this ZipArchive archive, string sourceFileName, string entryName)
        {
            var entry = archive.CreateEntry(entryName);
            using (var source = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var target = entry.Open())
            {
                source.CopyTo(target);
            }

            entry.LastWriteTime = File.GetLastWriteTime(sourceFileName);
            return entry;
        }
    }
}

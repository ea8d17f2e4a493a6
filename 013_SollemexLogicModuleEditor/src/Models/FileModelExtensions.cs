/*
 * Fills a FileModel's Data byte array either with a stream's full contents or with a directory
 * packed into an in-memory zip archive. For a directory, every file below the folder is added
 * under its path relative to that folder, and the archive's bytes are then copied into the model.
 */
using System;
using System.IO;
using System.IO.Compression;
using Selsatia.Sollemex.Core.Contracts;

namespace Sollemex.LogicModule.Editor.Models
{
    public static class FileModelExtensions
    {
        public static void Encode(this FileModel model, string path)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // A missing directory leaves Data unchanged and raises no error.
            if (!Directory.Exists(path))
            {
                return;
            }

            // Passing false keeps entry names relative to the folder itself, without the folder
            // name as a prefix.
            using (var stream = DoCreateFromDirectory(path, false))
            {
                var buffer = new byte[stream.Length];
                stream.Position = 0;
                // Convert.ToInt32 throws OverflowException for a stream longer than int.MaxValue
                // bytes.
                stream.Read(buffer, 0, Convert.ToInt32(stream.Length));
                model.Data = buffer;
            }
        }

        public static void Encode(this FileModel model, Stream stream)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var buffer = new byte[stream.Length];
            // Position is reset so the copy starts at byte 0 even if the stream was read before;
            // the stream must support Length and seeking.
            stream.Position = 0;
            stream.Read(buffer, 0, Convert.ToInt32(stream.Length));
            model.Data = buffer;
        }

        private static Stream DoCreateFromDirectory(string sourceDirectoryName, bool includeBaseDirectory)
        {
            var data = new MemoryStream();
            sourceDirectoryName = Path.GetFullPath(sourceDirectoryName);
            // leaveOpen is true so the MemoryStream stays usable after the archive is disposed,
            // which is when the zip's central directory is written.
            using (var archive = new ZipArchive(data, ZipArchiveMode.Create, true))
            {
                var sourceDirectoryInfo = new DirectoryInfo(sourceDirectoryName);
                var fullName = sourceDirectoryInfo.FullName;
                if (includeBaseDirectory && sourceDirectoryInfo.Parent != null)
                {
                    fullName = sourceDirectoryInfo.Parent.FullName;
                }

                var fileSystemInfoEnumerable = sourceDirectoryInfo.EnumerateFileSystemInfos("*", SearchOption.AllDirectories);
                foreach (var file in fileSystemInfoEnumerable)
                {
                    // For example, root C:\data and file C:\data\sub\a.txt give sub\a.txt once the
                    // leading separator is trimmed.
                    var rootPathLength = file.FullName.Length - fullName.Length;
                    var path = file.FullName.Substring(fullName.Length, rootPathLength).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    // Directories are skipped, so empty folders do not appear in the archive.
                    if (!(file is FileInfo))
                    {
                        continue;
                    }

                    archive.CreateEntryFromFile(file.FullName, path);
                }
            }

            // The stream is returned positioned at its end, which is why Encode resets Position
            // before reading.
            return data;
        }
    }
}

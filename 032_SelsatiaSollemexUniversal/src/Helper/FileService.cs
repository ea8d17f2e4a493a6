/*
 * Wraps file system calls behind IFileService: temporary folders and files, file and directory
 * checks, stream creation, and XML and text reading and writing. Temporary paths use new GUID
 * names under the system temp folder, so they don't collide. The caller removes them, for example
 * with DeleteDirectory.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class FileService : IFileService
    {
        public string CreateTempDirectory()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(path);
            return path;
        }

        public string CreateTempFilePath()
        {
            string directoryPath = this.CreateTempDirectory();
            // Each call creates a new directory just for this one file.
            return this.CreateTempFilePath(directoryPath);
        }

        public string CreateTempFilePath(string directoryPath)
        {
            var path = Path.Combine(directoryPath, Guid.NewGuid().ToString());
            // An empty file is created so that the path exists and its name is taken. The returned
            // path has no extension.
            File.OpenWrite(path).Dispose();
            return path;
        }

        public string ValidateFileName(string fileName)
        {
            var result = fileName;
            foreach (var character in Path.GetInvalidFileNameChars())
            {
                // Invalid characters are removed, not replaced, so "a:b?.txt" becomes "ab.txt" and
                // a name made only of invalid characters becomes empty.
                result = result.Replace(character.ToString(), string.Empty);
            }

            return result;
        }

        public string PathGetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public DirectoryInfo DirectoryCreate(string path)
        {
            return Directory.CreateDirectory(path);
        }

        public FileStream CreateFileStreamFrom(string filePath, Stream sourceStream)
        {
            var resultStream = new FileStream(filePath, FileMode.Create);
            // The source must be seekable because it is rewound and copied from its start.
            // FileMode.Create overwrites an existing file, and the returned stream is left at its
            // end and owned by the caller.
            sourceStream.Position = 0;
            sourceStream.CopyTo(resultStream);
            return resultStream;
        }

        public FileStream CreateFileStream(string filePath)
        {
            return new FileStream(filePath, FileMode.Create);
        }

        public void SetLastWriteTime(string filePath, DateTime dateTime)
        {
            File.SetLastWriteTime(filePath, dateTime);
        }

        public void DeleteDirectory(string path, bool recursive = true)
        {
            // A missing directory is skipped instead of throwing.
            if (Directory.Exists(path))
            {
                Directory.Delete(path, recursive);
            }
        }

        public void WriteFile(XDocument document, string path)
        {
            document.Save(path);
        }

        public async Task WriteTextFile(string content, string path, Encoding encoding = null)
        {
            using (var stream = CreateFileStream(path))
            {
                // With no encoding given, UTF-8 is used, and GetBytes writes no byte-order mark.
                // Any existing file is overwritten.
                var byteContent = (encoding ?? Encoding.UTF8).GetBytes(content);
                await stream.WriteAsync(byteContent, 0, byteContent.Length);
            }
        }

        public XDocument LoadFile(string path)
        {
            return XDocument.Load(path);
        }

        public XDocument ParseFile(string content)
        {
            return XDocument.Parse(content);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public DateTimeOffset FileGetLastWriteTime(string path)
        {
            // The local last-write time is wrapped with the machine's current offset.
            return new DateTimeOffset(File.GetLastWriteTime(path));
        }
        
        public Stream FileOpen(string path, FileMode mode)
        {
            return File.Open(path, mode);
        }

        public Stream FileOpen(string path, FileMode mode, FileAccess access)
        {
            return File.Open(path, mode, access);
        }

        public Stream FileOpenRead(string path)
        {
            return File.OpenRead(path);
        }

        public void FileDelete(string path)
        {
            File.Delete(path);
        }
    }
}

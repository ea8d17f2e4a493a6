using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// File system access behind an interface, implemented by FileService.
    /// </summary>
    public interface IFileService
    {
        string CreateTempDirectory();

        string CreateTempFilePath();

        string CreateTempFilePath(string directoryPath);

        string ValidateFileName(string fileName);

        string PathGetDirectoryName(string path);

        bool DirectoryExists(string path);

        DirectoryInfo DirectoryCreate(string path);

        FileStream CreateFileStreamFrom(string filePath, Stream sourceStream);

        FileStream CreateFileStream(string filePath);

        void SetLastWriteTime(string filePath, DateTime dateTime);

        void DeleteDirectory(string path, bool recursive = true);

        void WriteFile(XDocument document, string path);

        Task WriteTextFile(string content, string path, Encoding encoding = null);

        XDocument LoadFile(string path);

        XDocument ParseFile(string content);

        bool FileExists(string path);

        DateTimeOffset FileGetLastWriteTime(string path);

        Stream FileOpen(string path, FileMode mode);

        Stream FileOpen(string path, FileMode mode, FileAccess access);

        Stream FileOpenRead(string path);

        void FileDelete(string path);
    }
}

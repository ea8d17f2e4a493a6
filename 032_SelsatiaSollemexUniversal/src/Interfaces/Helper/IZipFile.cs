/*
 * An IFileAccess over a zip archive that can also create entries and open archives, either from a
 * stream with a ZipArchiveMode or from a file path.
 */
using System.IO;
using System.IO.Compression;
using System.Xml.Schema;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IZipFile : IFileAccess
    {
        string ZipFileName { get; }
        IFileAccessItem CreateEntry(string fileName);
        IZipFile Open(Stream stream, ZipArchiveMode mode, bool leaveOpen = false);
        IFileAccess Open(string filePath);
    }
}

/*
 * One named entry of an IFileAccess archive, whose content is read through the stream that Open
 * returns.
 */
using System.IO;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IFileAccessItem
    {
        string FileName { get; }
        Stream Open();
    }
}

/*
 * Imports data read from a file stream.
 */
using System.IO;

namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IDataImportService
    {
        void Import(Stream importFile);
    }
}

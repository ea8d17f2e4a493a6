/*
 * Exports the given URLs, each paired with a flag, asynchronously into a single stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IDataExportService
    {
        Task<Stream> ExportAsync(IEnumerable<Tuple<string, bool>> exportUrls);
    }
}

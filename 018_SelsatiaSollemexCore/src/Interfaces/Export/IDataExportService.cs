/*
 * Exports from a service URL and string-flag pairs, returning a stream.
 */
using System.Collections.Generic;
using System.IO;

namespace Selsatia.Sollemex.Core.Interfaces.Export
{
    public interface IDataExportService
    {
        Stream Export(string serviceUrl, IEnumerable<System.Tuple<string, bool>> exportUrls);

    }
}

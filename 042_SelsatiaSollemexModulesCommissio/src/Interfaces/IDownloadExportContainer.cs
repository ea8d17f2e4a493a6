/*
 * Disposable container that hands out general, read and write streams.
 */
using System;
using System.IO;

namespace Selsatia.Sollemex.Modules.Commissioning.Interfaces
{
    public interface IDownloadExportContainer: IDisposable
    {
        Stream Open();
        Stream OpenRead();
        Stream OpenWrite();
    }
}

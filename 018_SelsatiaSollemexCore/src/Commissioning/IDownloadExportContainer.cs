/*
 * Disposable container whose content is reached through three stream-opening methods.
 */
using System;
using System.IO;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public interface IDownloadExportContainer : IDisposable
    {
        Stream Open();
        Stream OpenRead();

        Stream OpenWrite();
    }
}

/*
 * Disposable container that returns a file stream for a path inside it.
 */
using System;
using System.IO;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    public interface IFileContainer : IDisposable
    {
        Stream GetFile(string path);
    }
}

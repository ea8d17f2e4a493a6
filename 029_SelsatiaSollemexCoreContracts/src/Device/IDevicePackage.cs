/*
 * Disposable device package exposing firmware text, release notes and a settable catalog item, and
 * opening a stream for a file path.
 */
using System;
using System.IO;

using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDevicePackage : IDisposable
    {
        string FirmwareDescription { get; }

        string ReleaseNotes { get; }

        IPackageDeviceModel CatalogItem { get; set; }

        Stream GetFile(string filePath);
    }
}

/*
 * Disposable contract that opens files by path as streams and carries a settable device catalog
 * item.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
    using System;
    using System.IO;

    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IFileContainer : IDisposable
    {
        IDeviceCatalogItemModel CatalogItem { get; set; }

        Stream GetFile(string path);
    }
}

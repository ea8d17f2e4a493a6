/*
 * Exposes a package device model as an IDevicePackage by reading files from the container that the
 * model returns. The container is fetched once in the constructor and shared by every file read.
 * Dispose releases it, so all reads must happen before disposal.
 */
using System;
using System.IO;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using Core.Contracts.Device;

    internal class DevicePackageAdapter : IDevicePackage
    {
        private readonly IFileContainer fileContainer;

        public DevicePackageAdapter(IPackageDeviceModel catalogItem, ICatalogItemFirmwareService adaptingService)
        {
            CatalogItem = catalogItem;
            this.fileContainer = catalogItem.GetContainer();
        }

        public IPackageDeviceModel CatalogItem { get; set; }

        public string FirmwareDescription
        {
            get
            {
                // Each access opens a new stream for the fixed entry, and the using block closes
                // it after reading, so repeated access reads the entry again.
                using (var streamReader = new StreamReader(this.fileContainer.GetFile("FirmwareDescription.xml")))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }

        public string ReleaseNotes
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public Stream GetFile(string filePath)
        {
            return fileContainer.GetFile(filePath);
        }

        public void Dispose()
        {
            if (fileContainer != null)
            {
                fileContainer.Dispose();
            }
        }
    }
}

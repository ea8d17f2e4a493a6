/*
 * Firmware helpers for major-change handlers. They load a package device model from a bin entry
 * and read a device entry's package id, with hardwareVersion defaulting to a fixed string.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Package;
namespace Selsatia.Sollemex.Core.Interfaces.Import.Tools
{
    public interface IMajorChangeHandlerFirmwareService
    {
        IPackageDeviceModel LoadFirmwareFromBinEntry(IBinEntry entry);

        string ReadPackageId(IXmlEntry deviceEntry, string hardwareVersion = "10");
    }
}

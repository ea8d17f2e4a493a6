/*
 * Declares access to a device's metadata, looked up by device id and optionally a path: either as
 * a zip file, or as a disposable object that returns a named file as an XDocument.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCapability
{
    using System;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    public interface IGdsConfigApi
    {
        IZipFile GetDeviceMetaDataZip(string deviceId);

        IDeviceMetaData GetDeviceMetaData(string deviceId);

        IDeviceMetaData GetDeviceMetaData(string deviceId, string path);
    }

    public interface IDeviceMetaData : IDisposable
    {
        XDocument GetFile(string fileName);
    }
}

using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    /// <summary>
    /// The device packages that can be downloaded (from the online or offline release list), queried by package id.
    /// </summary>
    public interface IDownloadableDevicePackageCollection : IDevicePackageCollectionQueryContained<IDownloadablePackage>
    {
    }
}

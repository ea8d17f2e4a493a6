/*
 * Local device package collection that can also take in a package through an IFileAccess.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IMetaDataPackageCollection : ILocalDevicePackageCollection
    {
        void Add(IFileAccess fileAccess);
    }
}

/*
 * Queryable collection of package information that also exposes downloadable and local packages
 * separately, with lookup of the latest package matching a type code and version.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    public interface IFirmwareUpdatePackageCollection : IDevicePackageCollectionQueryContained<IPackageInformation>
    {
        IEnumerable<IDownloadablePackage> DownloadablePackages { get; }
        IEnumerable<IPackageDeviceModel> LocalPackages { get; }
        IPackageInformation GetLatestMatchingVersion(string typeCode, System.Version version);
    }
}

/*
 * Enumerable query over package information in which every filter returns another query. Filters
 * by hardware index, type code, system type, major/minor version or a custom predicate can
 * therefore be chained, for example
 * GetDevicesByTypeCode(code).GetDevicesBySystemType(type).GetLatestVersion(). The chain ends by
 * picking the latest version, with or without hardware index.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    public interface IDevicePackageCollectionQuery<out T> : IEnumerable<T> where T : class, IPackageInformation
    {
        IDevicePackageCollectionQuery<T> GetDevicesByIndex(int hardwareIndex);
        IDevicePackageCollectionQuery<T> GetDevicesByTypeCode(string deviceTypeCode);
        IDevicePackageCollectionQuery<T> GetDevicesBySystemType(SystemTypeEnum systemType);
        IDevicePackageCollectionQuery<T> GetDeviceByMajorAndMinorVersion(string requestedVersion);
        IDevicePackageCollectionQuery<T> GetDevicesByFilter(Predicate<T> filterPredicate);
        T GetLatestVersion();
        T GetLatestVersionWithHardwareIndex();
    }
}

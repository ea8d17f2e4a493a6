/*
 * Sequence of catalog device packages whose two filters return the same collection type, so they
 * can be chained before GetMaxVersion picks one item.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System.Collections;
    using System.Collections.Generic;

    public interface IDevicePackageCollection : IEnumerable<IDeviceCatalogItemModel>
    {
        IDevicePackageCollection GetDevicesByTypeCode(string deviceTypeCode);

        IDevicePackageCollection GetDeviceByMajorAndMinorVersion(string requestedVersion);

        IDeviceCatalogItemModel GetMaxVersion();
    }
}

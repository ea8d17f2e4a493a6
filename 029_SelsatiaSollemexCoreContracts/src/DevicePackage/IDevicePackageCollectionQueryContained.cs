/*
 * Observable package collection that is also queryable and can be indexed by a package id string.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    public interface IDevicePackageCollectionQueryContained<out T> : IObservableCollection<T>, IDevicePackageCollectionQuery<T>
        where T : class, IPackageInformation
    {
        T this[string devicePackageId] { get; }
    }
}

/*
 * Exposes the project's package device models as one collection that can be queried for
 * containment, observed for item changes and watched for property changes such as Ready.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    public interface IProjectDevicePackageCollection : IDevicePackageCollectionQueryContained<IPackageDeviceModel>, IObservableCollection<IPackageDeviceModel>, INotifyPropertyChanged
    {
        /// <summary>
        /// True if IProjectDevicePackageCollectionPartialUpdateService has updated registered collection
        /// </summary>
        bool Ready { get; }
    }
}

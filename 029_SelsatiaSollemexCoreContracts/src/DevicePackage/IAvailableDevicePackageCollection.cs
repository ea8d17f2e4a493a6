using System.ComponentModel;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    /// <summary>
    /// IAvailableDevicePackageCollection defines the operations which can be done
    ///   on the available device package list
    /// </summary>
    public interface IAvailableDevicePackageCollection : IDevicePackageCollectionQueryContained<IPackageDeviceModel>, INotifyPropertyChanged
    {
        /// <summary>
        /// Stays false until InitializeAsync has finished; query the list only after that.
        /// </summary>
        bool Ready { get; }
        Task InitializeAsync();
    }
}

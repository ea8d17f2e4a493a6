/*
 * Reports a device feature's support, count status, current count, current limit and absolute
 * limit, and raises PropertyChanged.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Licensing
{


    public interface IDeviceFeatureLicenseService : INotifyPropertyChanged
    {
        bool SupportsFeature { get; }

        DeviceFeatureQuantityStatus CountStatus { get; }

        int CurrentCount { get; }

        int CurrentMax { get; }

        int AbsoluteMax { get; }
    }
}

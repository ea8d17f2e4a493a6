/*
 * Supplies all devices as an observable collection, the physical devices as a plain sequence, and
 * the sub devices of one physical device typed as a chosen model class.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using Selsatia.Sollemex.Universal.Collections;
    using System.Collections.Generic;

    public interface IAllDevicesCollectionProvider
    {
        IObservableCollection<IDeviceModel> GetAllDevices();

        IEnumerable<IDeviceModel> GetAllPhysicalDevices();

        IEnumerable<TDeviceModel> GetSubDevices<TDeviceModel>(IDeviceModel physicalDevice)
            where TDeviceModel : class, IDeviceModel;
    }
}

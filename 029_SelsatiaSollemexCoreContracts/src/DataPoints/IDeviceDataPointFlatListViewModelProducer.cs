/*
 * Builds a flat collection of data point view models for one physical device, and also acts as a
 * channel provider and weak event listener host.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDeviceDataPointFlatListViewModelProducer : IChannelProvider, IWeakEventListenerHost
   {
      SelsatiaObservableCollection<IDeviceDataPointViewModel> Create(IPhysicalDeviceModel deviceModel);
   }
}

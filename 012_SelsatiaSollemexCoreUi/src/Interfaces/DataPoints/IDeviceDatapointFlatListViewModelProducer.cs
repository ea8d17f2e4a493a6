/*
 * Contract that turns a physical device model into an observable flat list of data point view
 * models; it also acts as a channel provider and a weak-event host.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
    public interface IDeviceDataPointFlatListViewModelProducer : IChannelProvider, IWeakEventListenerHost
    {
        SelsatiaObservableCollection<IDeviceDataPointViewModel> Create(IPhysicalDeviceModel deviceModel);
    }
}

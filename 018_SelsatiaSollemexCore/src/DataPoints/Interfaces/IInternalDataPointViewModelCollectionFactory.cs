/*
 * Builds the observable collection of internal data point view models for one device model.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.DataPoints.Interfaces
{
    public interface IInternalDataPointViewModelCollectionFactory
    {
        SelsatiaObservableCollection<IInternalDataPointViewModel> Create(IDeviceModel deviceModel);
    }
}

/*
 * Contract for building the observable collection of KNX datapoint view models for the physical
 * device model passed to CreateDataPointViewModelCollection.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    #region IKnxDataPointViewModelCollectionFactory
    public interface IKnxDataPointViewModelCollectionFactory
    {
        SelsatiaObservableCollection<IKnxDataPointViewModel> CreateDataPointViewModelCollection(IPhysicalDeviceModel deviceModel);
    }
    #endregion
}

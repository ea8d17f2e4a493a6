/*
 * Contract for a KNX datapoint side bar view model. It reports validation errors, accepts drops
 * and exposes one current datapoint view model.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    #region IKnxDataPointSideBarViewModel
    public interface IKnxDataPointSideBarViewModel : IViewModel, INotifyDataErrorInfo, IDropTarget, IPropertyDropInfo
    {
        IKnxDataPointViewModel CurrentDataPointViewModel { get; }
    }
    #endregion
}

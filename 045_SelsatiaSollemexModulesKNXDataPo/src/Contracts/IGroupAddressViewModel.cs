/*
 * Contract for a group address view model that exposes its model and a display string, raises
 * property change notices and can act as a drag source.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
    public interface IGroupAddressViewModel : IViewModel, INotifyPropertyChanged, IDragDropInfo, IDragSource
    {
        string GroupAddressValue { get; }

        IGroupAddressModel Model { get; }
    }
}

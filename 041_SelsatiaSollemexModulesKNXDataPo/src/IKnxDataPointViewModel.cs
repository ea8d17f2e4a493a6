/*
 * Defines the view model for a KNX data point. It exposes the model, an editable name and the
 * selected DPT string, plus an observable list of listener group addresses with commands to add
 * and save them, and a call to set a default value.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
    public interface IKnxDataPointViewModel : IDeviceDataPointViewModel
    {
        bool ShowPersistDataPointValue { get; }

        IKnxDataPointModel Model { get; }

        /// <summary>
        /// The new modifier hides any inherited DataPointName so that this one can be set.
        /// </summary>
        new string DataPointName { get; set; }

        string SelectedKnxDptString { get; set; }

        ObservableCollection<IGroupAddressStyleObserver> ListenerGroupAddresses { get; }

        ICommand AddListenerGroupAddressCommand { get; }

        ICommand SaveNewListenerGroupAddressCommand { get; }

        bool IsSidebarEditable { get; }

        void SetDefaultValue(object value);
    }
}

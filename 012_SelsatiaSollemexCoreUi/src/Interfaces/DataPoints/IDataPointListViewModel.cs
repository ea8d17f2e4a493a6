using System.Collections.ObjectModel;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints
{
    /// <summary>
    /// A list of datapoints with a header and a selection.
    /// </summary>
    public interface IDataPointListViewModel : IListViewModel, INotifyPropertyChanged
    {
        string Header { get; }

        bool IsExpanded { get; set; }

        /// <summary>
        /// Datapoints the user has selected in the list.
        /// </summary>
        ObservableCollection<IDataPointViewModel> SelectedDatapoints { get; }

        int Prio { get; }

        string Prefix { get; }

        SelsatiaObservableCollection<IDataPointViewModel> DataPoints { get; }

        /// <summary>
        /// Empties the selection.
        /// </summary>
        void ClearSelection();

        /// <summary>
        /// Fills the datapoint collection.
        /// </summary>
        void InitializeDataPointCollection();
    }
}

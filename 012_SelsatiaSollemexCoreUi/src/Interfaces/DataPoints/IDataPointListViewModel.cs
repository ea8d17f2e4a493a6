using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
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
        /// Fills the datapoint collection; the task ends when it is filled.
        /// </summary>
        Task InitializeDataPointCollection();

        /// <summary>
        /// Shows only the datapoints that match the search and support one of the accepted operations, and
        /// selects the given datapoint when the list holds it.
        /// </summary>
        void Filter(string search, bool acceptsReading, bool acceptsWriting, bool acceptsEventing, IDataPointInfo selectedDataPoint);

        /// <summary>
        /// Clears the selection, then filters as <see cref="Filter"/> does.
        /// </summary>
        void Initialize(string searchText, bool acceptsReading, bool acceptsWriting, bool acceptsEventing, IDataPointInfo selectedDataPoint);
    }
}

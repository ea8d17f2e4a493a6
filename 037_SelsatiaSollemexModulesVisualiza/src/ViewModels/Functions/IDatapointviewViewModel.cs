using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    /// <summary>
    /// Reports validation errors through INotifyDataErrorInfo, so Name edits can be flagged in the
    /// UI.
    /// </summary>
    public interface IDatapointviewViewModel : System.ComponentModel.INotifyDataErrorInfo
    {
        /// <summary>
        /// The model.
        /// </summary>
        IDatapointviewModel Model { get; }

        /// <summary>
        /// Gets/sets the name of the datapointView.
        /// The Name is used as SmartIndex
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the display name of the datapointView.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the label of the datapointView which is composed of the display name and the EIS type.
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Opens the datapoint view for this entry.
        /// </summary>
        ICommand ShowDataPointViewCommand
        {
            get;
        }

        /// <summary>
        /// Resets the datapoint assignment of this entry.
        /// </summary>
        ICommand ResetDatapointCommand
        {
            get;
        }
    }
}

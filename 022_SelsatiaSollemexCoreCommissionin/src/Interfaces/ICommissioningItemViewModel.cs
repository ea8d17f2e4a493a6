using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Items;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Device;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// View model for one commissioning entry in the tree, also used for queuing and error display.
    /// </summary>
    public interface ICommissioningItemViewModel : IDisposable, ITreeViewItem, IViewModel
    {
        /// <summary>
        /// Define if the user can start the comissioning of this item
        /// </summary>
        bool ShowCommissioningButton { get; }

        /// <summary>
        /// Results shown in the error popup.
        /// </summary>
        IObservableCollection<IResult> ErrorResultList { get; }

        /// <summary>
        /// Define if the item contains comissioning error
        /// </summary>
        bool HasErrorsOrWarnings { get; }

        /// <summary>
        /// Define if the showen error contains WARNING issues
        /// </summary>
        bool IsWarning { get; }

        /// <summary>
        /// Define if the popup containing error information is open
        /// </summary>
        bool PopupOpen { get; set; }

        /// <summary>
        /// Toggle the popup containing error information
        /// </summary>
        ICommand TogglePopupCommand { get; }

        /// <summary>
        /// Returns the image resource of the ImageSource
        /// </summary>
        string IconResource { get; }

        /// <summary>
        /// Define if comissioning status
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Represents the comissioning status
        /// </summary>
        ResultLevel CommissioningStatus { get; }

        /// <summary>
        /// The name will be set in the tree
        /// </summary>
        string Name { get; }

        /// <summary>
        /// hint for the operation completed (e.g. skip a step in the operation)
        /// </summary>
        string HintMessage { get; }

        /// <summary>
        /// When set, commissioning results are kept from raising notifications.
        /// </summary>
        bool SuppressNotification { get; set; }

        /// <summary>
        /// Start the commissioning
        /// </summary>
        Task<ResultLevel> StartCommissioning();
    }

    /// <summary>
    /// Adds the typed model and child nodes to the commissioning item view model.
    /// </summary>
    public interface ICommissioningItemViewModel<out TModel> : ICommissioningItemViewModel
    {
        /// <summary>
        /// Covariant, so a more specific model type can be used wherever a base one is expected.
        /// </summary>
        TModel Model { get; }
        IObservableCollection Children { get; }
    }
}

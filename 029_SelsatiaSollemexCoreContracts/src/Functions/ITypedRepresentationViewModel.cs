using System.Windows;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.Functions
{
    /// <summary>
    /// Binds one typed value to the function UI as text, with save, reset and error state.
    /// </summary>
    public interface ITypedRepresentationViewModel
    {
        /// <summary>
        ///   Value returned to function ui
        /// </summary>
        string UiRepresentation { get; }

        string ValueToolTip { get; set; }

        Visibility Visibility { get; set; }

        /// <summary>
        /// Shows or hides the reset button on its own, apart from the whole control's Visibility.
        /// </summary>
        Visibility ResetButtonVisibilty { get; set; }

        /// <summary>
        ///   Call this when user changed UI and want to save current value
        /// </summary>
        ICommand SaveCommand { get; }

        /// <summary>
        ///   Call this to reset value depending on settings
        /// </summary>
        ICommand ResetCommand { get; }

        /// <summary>
        ///   Have errors if the ui is not parsable
        /// </summary>
        bool HasErrors { get; }
    }
}

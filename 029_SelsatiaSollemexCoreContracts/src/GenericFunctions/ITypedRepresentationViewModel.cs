using System.Windows;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.GenericFunctions
{
    public interface ITypedRepresentationViewModel
    {
        /// <summary>
        /// Should return the UI representation of the containing value.
        /// </summary>
        string UiRepresentation { get; }

        /// <summary>
        /// Should return the UI tooltip representation of the containing value.
        /// </summary>
        string ValueToolTip { get; set; }

        /// <summary>
        /// Visibility is the WPF Visibility enum, so the UI can also collapse the element.
        /// </summary>
        Visibility Visibility { get; set; }
        Visibility ResetButtonVisibilty { get; set; }

        /// <summary>
        /// Save and Reset commands act on the represented value.
        /// </summary>
        ICommand SaveCommand { get; }
        ICommand ResetCommand { get; }

        /// <summary>
        /// True when the current value fails validation.
        /// </summary>
        bool HasErrors { get; }
    }
}

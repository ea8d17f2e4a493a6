using System.ComponentModel;
using System.Windows;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// view model with base definition of properties
    /// and latency change checking
    /// </summary>
    public interface IParameterViewModel : IWeakEventListenerHost, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the string representation of the value to display or to show to the user via ui. Depending on the model type
        /// it has to be culture sensitive (datetimemodel)
        /// </summary>
        /// <returns>user interface representation</returns>
        string UiRepresentation { get; }

        /// <summary>
        /// defines the visibility of a parameter. use Visibility.Collapsed to let the element be not existent from the viewpoint of layout
        /// </summary>
        Visibility Visibility { get; set; }

        /// <summary>
        /// underlying model
        /// </summary>
        IParameterModel Model { get; }

        /// <summary>
        /// reflects the read-only state of the underlying model
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// parameter label
        /// </summary>
        string Label { get; }

        /// <summary>
        /// parameter set owning this parameter
        /// </summary>
        string ParameterSet { get; }

        /// <summary>
        /// gets the parameter help text
        /// </summary>
        string HelpText { get; }

        /// <summary>
        /// gets a value indicating if the help text should be provided or not.
        /// Needed for display issues.
        /// For example <see cref="RdWiLabel"/> does not support textmarkup and will always display the complete help text.
        /// Other controls provide a help text button to display the help by user's request.
        /// </summary>
        bool ShowHelpText { get; }
    }
}

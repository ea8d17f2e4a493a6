namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant;

using System.Windows.Input;

/// <summary>
/// Defines the view model for the component that allows navigation to the next assistant step.
/// </summary>
public interface IAssistantGenericNextStepNavigationViewModel
{
    /// <summary>
    /// Gets the next step command.
    /// </summary>
    /// <value>
    /// The next step command.
    /// </value>
    ICommand NextStepCommand { get; }

    /// <summary>
    /// Gets the next step purpose text.
    /// </summary>
    /// <value>
    /// The next step purpose text.
    /// </value>
    string NextStepPurposeText { get; }

    /// <summary>
    /// Gets a value indicating whether the next step button is default.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the next step button is default; otherwise, <see langword="false"/>.
    /// </value>
    bool NextStepButtonIsDefault { get; set; }
}

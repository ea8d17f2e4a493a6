namespace Selsatia.Sollemex.Modules.KnxDevices.Interfaces;

using System.Windows.Input;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;

/// <summary>
/// Provides the building zoom view's model.
/// </summary>
public interface IBuildingZoomHeaderViewModel : Selsatia.Sollemex.Core.Contracts.IViewModel
{
    /// <summary>
    /// Gets the model.
    /// </summary>
    /// <value>
    /// The model.
    /// </value>
    IServiceObject Model { get; }

    /// <summary>
    /// Gets the navigate to parent command.
    /// </summary>
    /// <value>
    /// The navigate to parent command.
    /// </value>
    ICommand NavigateToParentCommand { get; }

    /// <summary>
    /// Gets a value indicating whether this instance has parent.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has parent; otherwise, <c>false</c>.
    /// </value>
    bool HasParent { get; }
}

namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant.Steps.Building;

using Selsatia.Sollemex.Core.Contracts.Assistant;

/// <summary>
/// Interaction logic for AssistantBuildingView.xaml
/// </summary>
public partial class AssistantBuildingView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AssistantBuildingView"/> class.
    /// </summary>
    /// <param name="genericViewModelIncarnator">The generic view model incarnator.</param>
    public AssistantBuildingView(IAssistantViewModelIncarnator<AssistantBuildingViewModel> genericViewModelIncarnator)
    {
        // The incarnator itself becomes the DataContext, set before InitializeComponent so the
        // bindings resolve on first load.
        this.DataContext = genericViewModelIncarnator;

        this.InitializeComponent();
    }

    /// <summary>
    /// The view model.
    /// </summary>
    public class AssistantBuildingViewModel : IBuildingNavigationAware
    {
        /// <summary>
        /// Gets the name of the building zoom view region.
        /// </summary>
        /// <value>
        /// The name of the building zoom view region.
        /// </value>
        public string BuildingZoomViewRegionName => "AssistantBuildingDetails";
    }
}

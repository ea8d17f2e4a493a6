namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant.Steps.CentralDevice
{
    using Selsatia.Sollemex.Core.Contracts.Assistant;
    using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;

    /// <summary>
    /// Interaction logic for AssistantCentralDevicesView.xaml.
    /// </summary>
    public partial class AssistantCentralDevicesView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssistantCentralDevicesView"/> class.
        /// </summary>
        /// <param name="incarnator">The incarnator.</param>
        public AssistantCentralDevicesView(IAssistantViewModelIncarnator<AssistantCentralDevicesViewModel> incarnator)
        {
            // The incarnator itself becomes the DataContext, set before InitializeComponent so the
            // bindings resolve on first load.
            this.DataContext = incarnator;
            this.InitializeComponent();
        }

        /// <summary>
        /// The view model.
        /// </summary>
        public class AssistantCentralDevicesViewModel : IBuildingNavigationAware
        {
            /// <summary>
            /// Gets the name of the building zoom view region.
            /// </summary>
            /// <value>
            /// The name of the building zoom view region.
            /// </value>
            public string BuildingZoomViewRegionName => "AssistantCentralDevicesDetails";
        }
    }
}

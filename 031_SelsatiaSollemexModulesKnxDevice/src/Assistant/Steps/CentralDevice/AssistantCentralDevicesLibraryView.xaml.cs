namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant.Steps.CentralDevice
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for AssistantCentralDevicesLibraryView.xaml.
    /// </summary>
    public partial class AssistantCentralDevicesLibraryView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssistantCentralDevicesLibraryView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public AssistantCentralDevicesLibraryView(IAssistantCentralDevicesLibraryViewModel viewModel)
        {
            // The DataContext is set before InitializeComponent, so the tree view's CatalogItems
            // binding resolves against the view model on first load.
            this.DataContext = viewModel;

            this.InitializeComponent();
        }
    }
}

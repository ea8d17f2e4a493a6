namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant.Steps.Building
{
    using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;

    /// <summary>
    /// Interaction logic for AssistantBuildingLibraryView.xaml
    /// </summary>
    public partial class AssistantBuildingLibraryView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssistantBuildingLibraryView" /> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public AssistantBuildingLibraryView(IBuildingTileContainerViewModel viewModel)
        {
            // Wraps the injected container view model so the XAML binds through a ViewModel
            // property instead of to the container directly.
            this.DataContext = new AssistantBuildingLibraryViewModel(viewModel);

            this.InitializeComponent();
        }

        /// <summary>
        /// A thin holder that exposes the building tile container under the single property
        /// ViewModel.
        /// </summary>
        internal class AssistantBuildingLibraryViewModel
        {
            public AssistantBuildingLibraryViewModel(IBuildingTileContainerViewModel viewModel)
            {
                this.ViewModel = viewModel;
            }

            public IBuildingTileContainerViewModel ViewModel { get; set; }
        }
    }
}

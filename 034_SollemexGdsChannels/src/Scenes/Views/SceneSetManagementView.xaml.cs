namespace Sollemex.GdsChannels.Scenes.Views
{
    using System.Windows;

    using Selsatia.Sollemex.Universal.Helper;

    using Sollemex.GdsChannels.Scenes.ViewModels;

    /// <summary>
    /// The scene set management view.
    /// </summary>
    public partial class SceneSetManagementView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SceneSetManagementView"/> class.
        /// </summary>
        public SceneSetManagementView()
        {
            // The handler is attached before InitializeComponent so the Loaded event is not
            // missed.
            this.Loaded += this.OnLoaded;
            this.InitializeComponent();
        }

        public SceneSetManagementView(SceneSetManagementViewModel viewModel)
            : this()
        {
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="routedEventArgs">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Focus moves to the create button only while the main window is enabled, so it is not
            // taken while the window is blocked.
            if (Application.Current.MainWindow.IsEnabled)
            {
                // Deferred at Background priority so the focus call runs after layout has
                // finished.
                Dispatch.Action(() => this.buttonCreate.Focus(), System.Windows.Threading.DispatcherPriority.Background, true);
            }
        }
    }
}

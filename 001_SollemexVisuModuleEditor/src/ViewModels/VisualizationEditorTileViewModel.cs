using System.Windows.Input;
using System.Windows.Media;

using global::Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using global::Selsatia.Sollemex.Core.Contracts.Navigation;
using global::Selsatia.Sollemex.Universal;
using global::Sollemex.VisuModule.Editor.Contracts.Public;
using global::Microsoft.Practices.Prism.ViewModel;
using Resources = global::Selsatia.Sollemex.Resources.Resources;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    /// The Visualization Editor Tile View Model
    /// </summary>
    public class VisualizationEditorTileViewModel : NotificationObject, IVisualizationEditorTileViewModel, IMenuTileViewModel
    {
        #region Fields

        /// <summary>
        /// The navigation request performer
        /// </summary>
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        /// <summary>
        /// Open visualization editor command field
        /// </summary>
        private RelayCommand openCommand;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VisualizationEditorTileViewModel"/> class.
        /// </summary>
        /// <param name="navigationRequestPerformer">The navigation request performer.</param>
        public VisualizationEditorTileViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        #endregion

        /// <summary>
        /// Gets a string to indicate that data are still loading.
        /// </summary>
        /// <value>
        /// A string to indicate that data are still loading.
        /// </value>
        public string Loading
        {
            get { return Resources.Loading; }
        }

        /// <summary>
        /// Gets the string to for open menu item.
        /// </summary>
        /// <value>
        /// The string to open a menu entry.
        /// </value>
        public string MenuOpenString
        {
            get { return Resources.MenuOpenString; }
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="IVisualizationEditorTileViewModel"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            // Always enabled; nothing here ever disables the tile.
            get { return true; }
        }

        public ICommand OpenCommand
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards.
                return this.openCommand ??
                       (this.openCommand = new RelayCommand(
                           param =>
                       { this.NavigateToVisualizationEditorContentView(); },
                           true));
            }
        }

        /// <summary>
        /// Always true, unlike the main tile, which always reports false.
        /// </summary>
        public bool IsFinished
        {
            get { return true; }
        }

        public string TileName { get; private set; }

        public string TileDescription { get; private set; }

        public Brush TileImageBrush { get; private set; }

        public IModuleSettingsModel Model
        {
            // This tile has no settings model and always returns null.
            get { return null; }
        }

        private void NavigateToVisualizationEditorContentView()
        {
            // The view and region names must match the registered view name and the shell region,
            // or nothing is shown.
            this.navigationRequestPerformer.PerformNavigation("VisualizationEditorContentView", "MiddleRegion", null, false);
        }
    }
}

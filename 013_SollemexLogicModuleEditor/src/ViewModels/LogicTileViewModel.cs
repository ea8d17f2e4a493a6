namespace Sollemex.LogicModule.Editor.ViewModels
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Models;
    using Prism.Mvvm;
    using Properties;
    using System.Linq;

    /// <summary>
    /// Start tile for the logic editor: it is enabled while the LogicEditorSettings application
    /// setting is active, and finished once a logic page has a device.
    /// </summary>
    public class LogicTileViewModel : BindableBase, ILogicTileViewModel, IWeakEventListenerHost
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly ILogicEditorRepositoryService logicEditorRepositoryService;
        private readonly IApplicationSettingsModel logicApplicationSettingsModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicTileViewModel"/> class.
        /// </summary>
        /// <param name="navigationRequestPerformer">performs the navigation to the logic editor.</param>
        /// <param name="currentProjectProvider">tells whether a project is open</param>
        /// <param name="logicEditorRepositoryService">The LogicEditorRepository service which gives access to the LogicPageModel's</param>
        /// <param name="applicationSettingsRepository">The configuration service</param>
        public LogicTileViewModel(INavigationRequestPerformer navigationRequestPerformer, ICurrentProjectProvider currentProjectProvider, ILogicEditorRepositoryService logicEditorRepositoryService, IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository)
        {
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
            this.currentProjectProvider = currentProjectProvider;
            this.logicEditorRepositoryService = logicEditorRepositoryService;
            // The settings model is fetched once here; IsEnabled, OpenCommand and the property
            // observer all depend on this same instance.
            this.logicApplicationSettingsModel = applicationSettingsRepository.GetApplicationSetting("LogicEditorSettings");

            this.OpenCommand = new RelayCommand(param =>
            {
                // Passes the settings Id as the navigation parameter to the editor container in
                // MiddleRegion.
                navigationRequestPerformer.PerformNavigationWithParameters(ViewNames.LogicEditorContainer, "MiddleRegion", this.logicApplicationSettingsModel.Id);
            });

            // Must run after the settings model is assigned, because the observer watches that
            // instance.
            this.InitApplicationSettings();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            // A missing settings model reads as disabled rather than throwing.
            get { return this.logicApplicationSettingsModel?.IsActive ?? false; }
        }

        /// <summary>
        /// Gets the open command.
        /// </summary>
        /// <value>
        /// The open command.
        /// </value>
        public System.Windows.Input.ICommand OpenCommand { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is finished.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is finished; otherwise, <c>false</c>.
        /// </value>
        public bool IsFinished
        {
            get
            {
                // With no open project the tile counts as finished, so it never shows as pending.
                if (this.currentProjectProvider.IsProjectOpen())
                {
                    // A page counts as assigned only if DeviceId is neither null nor the empty
                    // Guid string "00000000-0000-0000-0000-000000000000". An empty page list gives
                    // false.
                    return this.logicEditorRepositoryService.RetrieveLogicPageModels().Any(page => page.DeviceId != null && page.DeviceId != System.Guid.Empty.ToString());
                }

                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this item works without navigation.
        /// </summary>
        /// <value>
        /// Always <c>false</c>.
        /// </value>
        public bool NavigationlessItem
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the name of the tile.
        /// </summary>
        /// <value>
        /// The name of the tile.
        /// </value>
        public string TileName
        {
            get { return Resources.TileName; }
        }

        public string MenuOpenString
        {
            get { return Selsatia.Sollemex.Resources.Resources.MenuOpenString; }
        }

        public string Loading
        {
            get { return Selsatia.Sollemex.Resources.Resources.Loading; }
        }

        public string TileDescription
        {
            get { return Resources.TileDescription; }
        }

        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>
        /// The sort index.
        /// </value>
        public int SortIndex
        {
            // The sort position comes from the shared tile definitions under the "LogicEditor"
            // key.
            get { return TileviewDefinition.GetSortindex("LogicEditor", string.Empty); }
        }

        /// <summary>
        /// Gets the icon key.
        /// </summary>
        /// <value>
        /// The icon key.
        /// </value>
        public string IconResourceKey
        {
            get { return "SelsatiaIconLogicMain"; }
        }

        /// <summary>
        /// Gets the collection of Weak Event Listeners.
        /// </summary>
        /// <value>
        /// The weak event listener collection.
        /// </value>
        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public string ItemKey => "QuickNavigationLogic";

        /// <summary>
        /// Initializes the application settings.
        /// </summary>
        private void InitApplicationSettings()
        {
            // IsEnabled has no backing field, so a change notification is raised by hand whenever
            // IsActive changes; registering on this host ties the observer's lifetime to the tile.
            PropertyObserverFactory.CreateStatic(this.logicApplicationSettingsModel, () => this.logicApplicationSettingsModel.IsActive, m => this.RaisePropertyChanged(() => this.IsEnabled)).Register(this);
        }
    }
}

/*
 * Backs the quick-navigation tile for timers. It supplies the tile's text, icon, sort index and
 * item key, and an OpenCommand that navigates to the functional channel container view with the
 * timer context. IsEnabled combines the "TimerSettings" application setting with the open
 * project's SyriTro flag. IsFinished asks the channel service whether any physical device has an
 * enabled timer, switch time or switch time set channel. The constructor loads the setting and
 * watches its IsActive flag, so the view is told to re-read IsEnabled whenever that flag changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Prism.Mvvm;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using GdsFunctionalChannelsResources = Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties.Resources;
using SollemexResources = Selsatia.Sollemex.Resources.Resources;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    /// <summary>
    /// The class <see cref="TimerTileViewModel" />
    /// </summary>
    public class TimerTileViewModel : BindableBase, ITimerTileViewModel, IWeakEventListenerHost
    {
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository;
        /// <summary>
        /// Created once in the constructor and kept for the tile's lifetime; every read of
        /// IsFinished queries it again, once per physical device.
        /// </summary>
        private readonly IFunctionalChannelService functionalChannelService;

        /// <summary>
        /// Stays null when the repository has no "TimerSettings" entry; the tile is then disabled
        /// and no observer is registered.
        /// </summary>
        private IApplicationSettingsModel timerApplicationSettingsModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimerTileViewModel"/> class.
        /// </summary>
        /// <param name="navigationRequestPerformer">The navigationRequestPerformer.</param>
        /// <param name="currentProjectProvider">The current project provider.</param>
        /// <param name="applicationSettingsRepository">The application settings repository.</param>
        /// <param name="devicesCollectionProvider">The device collection provider.</param>
        /// <param name="functionalChannelServiceFactory">The functional channel service factory.</param>
        public TimerTileViewModel(INavigationRequestPerformer navigationRequestPerformer,
            ICurrentProjectProvider currentProjectProvider,
            IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository,
            IDevicesCollectionProvider devicesCollectionProvider,
            IFunctionalChannelServiceFactory functionalChannelServiceFactory)
        {
            // Created before InitApplicationSettings runs, because that method registers an
            // observer with this tile as its IWeakEventListenerHost.
            WeakEventListenerCollection = new WeakEventListenerCollection();
            this.applicationSettingsRepository = applicationSettingsRepository;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.currentProjectProvider = currentProjectProvider;
            // Both arguments are passed as null, so this service is created without an operation
            // description or description parameters.
            functionalChannelService = functionalChannelServiceFactory.Create(null, null);
            // Built once and captured by OpenCommand, so every open passes the same context tag
            // and breadcrumb name.
            var navigationParameter = new Dictionary<string, string>
          {
              {"context", NavigationContextTags.Timer},
              {"breadcrumbname", GdsFunctionalChannelsResources.FunctionalChannelsTimerTileName}
          };

            // The command parameter is ignored, and there is no CanExecute predicate.
            OpenCommand = new RelayCommand(param =>
            {
                // Targets the region named "MiddleRegion"; the null and false arguments are passed
                // through unchanged.
                navigationRequestPerformer.PerformNavigationWithParameters(ViewNames.FunctionalChannelContainerView, "MiddleRegion", null, false, navigationParameter);
            });

            // Runs last, because it reads applicationSettingsRepository and needs this tile's
            // listener collection, and both are set above.
            InitApplicationSettings();
        }

        /// <summary>
        /// Gets a value indicating whether the quick navigation item is a navigation node.
        /// </summary>
        /// <returns>
        /// A value indicating whether the quick navigation item is a navigation node.
        /// </returns>
        public bool NavigationlessItem => false;

        /// <summary>
        /// Gets the WeakEventListenerCollection.
        /// </summary>
        /// <value>The WeakEventListenerCollection.</value>
        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        /// <inheritdoc />
        public string TileName => GdsFunctionalChannelsResources.FunctionalChannelsTimerTileName;

        /// <inheritdoc />
        public string MenuOpenString => SollemexResources.MenuOpenString;

        /// <inheritdoc />
        public string Loading => SollemexResources.Loading;

        /// <inheritdoc />
        public bool IsEnabled
        {
            // Enabled only when the timer setting is active and the open project is not
            // SyriTro. With no open project the null check counts as "not SyriTro", so
            // only the setting decides.
            get { return IsTimerApplicationSettingsModelActive && !(currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false); }
        }

        /// <inheritdoc />
        public ICommand OpenCommand { get; }

        /// <inheritdoc />
        public bool IsFinished => devicesCollectionProvider.GetAllPhysicalDevices().Any(device =>
            functionalChannelService.GetChannels<ITimerModel>(device).Any(ch => ch.Enabled) ||
            functionalChannelService.GetChannels<ISwitchTimeModel>(device).Any(ch => ch.Enabled) ||
            functionalChannelService.GetChannels<ISwitchTimeSetModel>(device).Any(ch => ch.Enabled));

        /// <inheritdoc />
        public string TileDescription => GdsFunctionalChannelsResources.FunctionalChannelsTimerTileDescription;

        /// <inheritdoc />
        public int SortIndex => TileviewDefinition.GetSortindex("Timers", string.Empty);

        /// <inheritdoc />
        public string IconResourceKey => "SelsatiaIconTimeTimer";

        /// <inheritdoc />
        public string ItemKey => "QuickNavigationTimer";

        /// <summary>
        /// Returns false when no setting model was found, which also makes IsEnabled false.
        /// </summary>
        private bool IsTimerApplicationSettingsModelActive
        {
            get
            {
                return timerApplicationSettingsModel?.IsActive ?? false;
            }
        }

        /// <summary>
        /// Loads the timer setting once. If the setting exists, it observes IsActive so that
        /// IsEnabled notifications follow later changes to the flag.
        /// </summary>
        private void InitApplicationSettings()
        {
            timerApplicationSettingsModel = applicationSettingsRepository.GetApplicationSetting("TimerSettings");
            if (timerApplicationSettingsModel == null)
            {
                return;
            }

            // The callback ignores the model argument and only calls Update.
            var applicationSettingsModelObserver = PropertyObserverFactory.CreateStatic(timerApplicationSettingsModel, () => timerApplicationSettingsModel.IsActive, m => Update());

            // Hands the observer to this tile as its host; the local variable itself goes out of
            // scope when the method returns.
            applicationSettingsModelObserver.Register(this);
        }

        /// <summary>
        /// Raises a notification only for IsEnabled. IsFinished gets no notification from here and
        /// is re-evaluated only when the binding reads it.
        /// </summary>
        private void Update() => this.RaisePropertyChanged(() => this.IsEnabled);
    }
}

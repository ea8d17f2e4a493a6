/*
 * A dashboard tile for scenes. Opening the tile navigates to the functional channel container view
 * in "MiddleRegion" with a scenes context and a breadcrumb name. The tile is enabled only while
 * the "ScenesSettings" application setting is active and the opened project is not SyriTro. It
 * counts as finished once any physical device has an enabled scene set channel. A single
 * functional channel service is created at construction and reused for every IsFinished query. An
 * observer on the setting's IsActive raises the IsEnabled notification.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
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
using Prism.Mvvm;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class ScenesTileViewModel : BindableBase, IScenesTileViewModel, IWeakEventListenerHost
    {
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository;
        private readonly IFunctionalChannelService functionalChannelService;
        private IApplicationSettingsModel scenesApplicationSettingsModel;

        public ScenesTileViewModel(
            INavigationRequestPerformer navigationRequestPerformer,
            ICurrentProjectProvider currentProjectProvider,
            IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository,
            IDevicesCollectionProvider devicesCollectionProvider,
            IFunctionalChannelServiceFactory functionalChannelServiceFactory)
        {
            // Created before InitApplicationSettings, which registers an observer against this
            // host.
            WeakEventListenerCollection = new WeakEventListenerCollection();
            this.applicationSettingsRepository = applicationSettingsRepository;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.currentProjectProvider = currentProjectProvider;

            // Created without a message or arguments and kept as a field for the tile's lifetime
            // instead of being disposed per query.
            functionalChannelService = functionalChannelServiceFactory.Create(null, null);

            // Built once, so every execution of OpenCommand passes the same dictionary.
            var navigationParameter = new Dictionary<string, string>
            {
                { "context", NavigationContextTags.Scenes },
                { "breadcrumbname", Properties.Resources.FunctionalChannelsSceneTileName }
            };

            OpenCommand = new RelayCommand(_ => navigationRequestPerformer.PerformNavigationWithParameters(ViewNames.FunctionalChannelContainerView, "MiddleRegion", null, false, navigationParameter), false);

            InitApplicationSettings();
        }

        public bool NavigationlessItem => false;

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public string TileName => Properties.Resources.FunctionalChannelsSceneTileName;

        public string MenuOpenString => Resources.Resources.MenuOpenString;

        public string Loading => Resources.Resources.Loading;

        /// <summary>
        /// No opened project counts as not SyriTro. Only changes to IsActive raise a change
        /// notification for this property.
        /// </summary>
        public bool IsEnabled =>
            IsScenesApplicationSettingsModelActive &&
            !(currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false);

        public ICommand OpenCommand { get; }

        /// <summary>
        /// Evaluated on every read by scanning all physical devices. It is true as soon as one
        /// device has one enabled scene set channel.
        /// </summary>
        public bool IsFinished => devicesCollectionProvider.GetAllPhysicalDevices().Any(device => functionalChannelService.GetChannels<ISceneSetModel>(device).Any(ch => ch.Enabled));

        public string TileDescription => Properties.Resources.FunctionalChannelsSceneTileDescription;

        /// <summary>
        /// The sort position is looked up under the "Scenes" key with an empty second key.
        /// </summary>
        public int SortIndex => TileviewDefinition.GetSortindex("Scenes", "");

        /// <summary>
        ///     Gets the resource key for the icon.
        /// </summary>
        public string IconResourceKey => "SelsatiaIconFunctionsScene";

        public string ItemKey => "QuickNavigationScenes";

        /// <summary>
        /// A missing setting counts as inactive, so the tile stays disabled.
        /// </summary>
        private bool IsScenesApplicationSettingsModelActive => scenesApplicationSettingsModel?.IsActive ?? false;

        private void InitApplicationSettings()
        {
            // If the setting is not found, no observer is registered and IsEnabled remains false
            // for the tile's lifetime.
            scenesApplicationSettingsModel = applicationSettingsRepository.GetApplicationSetting("ScenesSettings");

            if (scenesApplicationSettingsModel != null)
            {
                // Each IsActive change raises PropertyChanged for IsEnabled through this class's
                // own RaisePropertyChanged.
                PropertyObserverFactory.CreateStatic(scenesApplicationSettingsModel, () => scenesApplicationSettingsModel.IsActive, m => this.RaisePropertyChanged(() => IsEnabled, RaisePropertyChanged), false).Register(this);
            }
        }
    }
}

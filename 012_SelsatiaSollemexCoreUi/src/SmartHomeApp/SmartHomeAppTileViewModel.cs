/*
 * View model for the tile that launches the Smart Home app. The tile is enabled only when the
 * current project has an active Smart or KNX system setting and the ShowSmartHomeAppTile feature
 * toggle is on. The constructor observes the IsActive flags of the KNX and Smart settings and
 * raises a change notification for IsEnabled whenever either flips. Those observers are registered
 * with this object as their host. The open command hands off to the app service, which starts the
 * app or shows the installation dialog.
 */
namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Input;

    using Core.Contracts;
    using Core.Contracts.ProjectSettings.ViewModels;

    using Core.Contracts.Projects;
    using Core.Contracts.ProjectSettings;

    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.FeatureToggles;
    using Selsatia.Sollemex.Universal.Helper;

    using Prism.Mvvm;

    internal class SmartHomeAppTileViewModel : BindableBase, ISmartHomeAppTileViewModel, IWeakEventListenerHost
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly System.Collections.Generic.IEnumerable<ISystemSettingsModel> moduleSettings;
        private readonly ISmartHomeAppService appService;

        public SmartHomeAppTileViewModel(
            ICurrentProjectProvider currentProjectProvider,
            ISmartHomeAppService appService)
        {
            // Created first, because the observers registered in InitApplicationSettings pass this
            // object as their host.
            this.WeakEventListenerCollection = new WeakEventListenerCollection();

            this.currentProjectProvider = currentProjectProvider;
            this.appService = appService;

            this.InitApplicationSettings();
            // The settings sequence is captured once here; IsEnabled enumerates it again on every
            // read.
            this.moduleSettings = currentProjectProvider?.GetSystemsSettings();

            this.OpenCommand = new RelayCommand(this.OpenSmartHomeApp, false);
        }

        public string MenuOpenString => Resources.MenuOpenString;

        public string Loading => Resources.Loading;

        /// <summary>
        /// Example: KNX active, Smart inactive and the toggle on gives true. With both systems
        /// inactive the result is false, and because of the &amp;&amp; short-circuit the feature
        /// toggle is not even read.
        /// </summary>
        public bool IsEnabled => this.moduleSettings.Any(
                                     settings => (settings.SystemType.Equals(SystemTypeEnum.Smart) ||
                                                  settings.SystemType.Equals(SystemTypeEnum.Knx)) && settings.IsActive) &&
                                 FeatureToggle.Instance["ShowSmartHomeAppTile"];

        public ICommand OpenCommand { get; }

        public bool IsFinished => true;

        public string TileName => Resources.SmartHomeAppTileName;

        public string TileDescription => string.Empty;

        /// <summary>
        /// The sort index is looked up under the key "SmartHomeApp" and feeds the tile's
        /// SortIndexTile.
        /// </summary>
        public int SortIndex => TileviewDefinition.GetSortindex("SmartHomeApp", string.Empty);

        public string IconResourceKey => "SelsatiaIconFunctionsVisualization";

        public string ItemKey => "QuickNavigationApp";

        public bool NavigationlessItem => true;

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        private void OpenSmartHomeApp(object obj)
        {
            this.appService.TryStartApp();
        }

        private void InitApplicationSettings()
        {
            this.ObserveSystemSetting(this.currentProjectProvider?.GetSystemSettingsByType(SystemTypeEnum.Knx));
            this.ObserveSystemSetting(this.currentProjectProvider?.GetSystemSettingsByType(SystemTypeEnum.Smart));
        }

        private void ObserveSystemSetting(ISystemSettingsModel systemSetting)
        {
            // A null setting means there is no provider or the project has no setting of that
            // type, so nothing is observed for it.
            if (systemSetting != null)
            {
                PropertyObserverFactory
                    .CreateStatic(systemSetting, () => systemSetting.IsActive, m => this.RaisePropertyChanged(nameof(this.IsEnabled))).Register(this);
            }
        }
    }
}

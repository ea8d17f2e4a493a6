/*
 * Provides the dashboard tile that opens the license manager view in the "MiddleRegion" region.
 * Whether the tile is enabled depends on the KNX system settings, which are read once at
 * construction, and on the currently opened project. A property observer on the settings' IsActive
 * raises a change notification for IsEnabled, so bound views refresh when that flag changes.
 */
namespace Selsatia.Sollemex.Core.Licensing.ViewModels
{
    using System.ComponentModel;
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;

    using Prism.Mvvm;

    public class LicenseTileViewModel : 
        BindableBase,
        ILicenseTileViewModel,
        IWeakEventListenerHost
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly ICurrentProjectProvider currentProjectProvider;

        private IKnxSystemSettingsModel knxSystemSettingsModel;

        /// <summary>
        /// Position among the tiles, looked up by the "License" key with an empty second key.
        /// </summary>
        public int SortIndex { get; }
            = TileviewDefinition.GetSortindex("License", "");

        public LicenseTileViewModel(INavigationRequestPerformer navigationRequestPerformer, ICurrentProjectProvider currentProjectProvider)
        {
            // Created before InitApplicationSettings runs, because that method registers an
            // observer with this host.
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.currentProjectProvider = currentProjectProvider;
            this.OpenCommand = new RelayCommand(
                ignored =>
                {
                    // Navigation is requested with null parameters and false as the fourth
                    // argument, which is passed unchanged to the performer.
                    this.navigationRequestPerformer.PerformNavigation(ViewNames.LicenseManagerView, "MiddleRegion", null, false);
                }, false);

            this.InitApplicationSettings();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        /// <summary>
        /// Always false, so the tile always takes part in navigation.
        /// </summary>
        public bool NavigationlessItem { get; } = false;

        public string TileName
        {
            get { return Resources.LicenseTileName; }
        }

        public string MenuOpenString
        {
            get { return Resources.MenuOpenString; }
        }
        public string Loading
        {
            get { return Resources.Loading; }
        }
        public bool IsEnabled
        {
            // Enabled only when the KNX setting is active and the current project is not marked
            // SyriTro; with no open project, the project condition counts as met.
            get { return this.knxSystemSettingsModel?.IsActive == true && !(this.currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false); }
        }

        public ICommand OpenCommand { get; }

        /// <summary>
        /// Always true, so the tile reports no pending loading.
        /// </summary>
        public bool IsFinished { get; } = true;

        public string TileDescription
        {
            get { return string.Empty; }
        }

        public string IconResourceKey
        {
            get { return "SelsatiaIconGeneralMedal"; }
        }

        public string ItemKey
        {
            get { return "QuickNavigationLicense"; }
        }

        private void InitApplicationSettings()
        {
            // The settings are fetched only once; if none are returned, no observer is attached
            // and IsEnabled stays false for this tile's lifetime.
            this.knxSystemSettingsModel = this.currentProjectProvider.GetSystemSettings<IKnxSystemSettingsModel>();
            
            if (this.knxSystemSettingsModel != null)
            {
                // Only changes to IsActive are observed; each one raises PropertyChanged for
                // IsEnabled through base.RaisePropertyChanged.
                PropertyObserverFactory.CreateStatic<IKnxSystemSettingsModel>(this.knxSystemSettingsModel, () => this.knxSystemSettingsModel.IsActive, m =>
                    this.RaisePropertyChanged(() => this.IsEnabled, base.RaisePropertyChanged), false).Register(this);
            }
        }
    }
}

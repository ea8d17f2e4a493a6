namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;

    using Prism.Mvvm;

    /// <summary>
    /// Tile that opens the general alarm settings page; it is always enabled and always reported as
    /// finished, so it never blocks the tile flow.
    /// </summary>
    public class GeneralSettingsTileViewModel : BindableBase, ITileViewModel
    {
        #region fields

        /// <summary>
        /// Manager für die Navigation
        /// </summary>
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        /// <summary>
        /// Klasse um Command auszuführen
        /// </summary>
        private RelayCommand openCommand;

        #endregion

        #region ctors
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralSettingsTileViewModel"/> class.
        /// </summary>
        public GeneralSettingsTileViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        #endregion

        #region properties

        public string TileDescription { get; } = string.Empty;

        /// <summary>
        /// The sort position is looked up once per instance by the fixed tile and scope keys, so
        /// renaming either key moves the tile in the overview.
        /// </summary>
        public int SortIndex { get; } = TileviewDefinition.GetSortindex("GeneralSettings", "AlarmSystemScope");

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
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the <see cref="OpenCommand"/>
        /// </summary>
        public ICommand OpenCommand
        {
            get
            {
                // The command is created lazily on first access and then cached, so every binding
                // shares one instance. Its parameter is ignored and it always navigates to the
                // same view in the middle region.
                return this.openCommand ?? (this.openCommand = new RelayCommand(
                    ignored => this.navigationRequestPerformer.PerformNavigation("GeneralSettingsView", "MiddleRegion"),
                    true));
            }
        }

        /// <summary>
        /// Gibt den Wert von <see cref="IsFinished" /> zurück
        /// </summary>
        public bool IsFinished
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Gets the device tile name.
        /// </summary>
        public string TileName
        {
            get { return Resources.GeneralSettings; }
        }

        /// <summary>
        /// Gets the device's icon resource key.
        /// </summary>
        public string IconResourceKey
        {
            get { return "SelsatiaIconAlarmSettings"; }
        }

        #endregion
    }
}

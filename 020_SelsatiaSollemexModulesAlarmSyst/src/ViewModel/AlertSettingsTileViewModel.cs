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
    /// Tile that opens the alert settings page of the alarm system; like the general settings tile it is
    /// always enabled and finished.
    /// </summary>
    public class AlertSettingsTileViewModel : BindableBase, ITileViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        public AlertSettingsTileViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.OpenCommand = new RelayCommand(ignored => this.navigationRequestPerformer.PerformNavigation("AlertSettingsView", "MiddleRegion"), true);
        }

        public string TileDescription { get; } = string.Empty;

        public int SortIndex { get; } = TileviewDefinition.GetSortindex("AlertSettings", "AlarmSystemScope");

        public string MenuOpenString => Resources.MenuOpenString;

        public string Loading => Resources.Loading;

        public bool IsEnabled => true;

        public ICommand OpenCommand { get; }

        public bool IsFinished => true;

        public string TileName => Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.AlertSettings;

        public string IconResourceKey => "SelsatiaIconAlarmSettings";
    }
}

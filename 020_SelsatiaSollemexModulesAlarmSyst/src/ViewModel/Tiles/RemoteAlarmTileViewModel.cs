/*
 * Describes the remote alarm tile for the project settings tile view: a fixed name, icon key and
 * sort position, and it always reports itself enabled and finished. Its open command asks the
 * navigation performer to show RemoteAlarmListView in MiddleRegion.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Tiles
{
    using System.Windows.Input;

    using Prism.Mvvm;

    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;

    public class RemoteAlarmTileViewModel : BindableBase, ITileViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private RelayCommand openCommand;
        /// <summary>
        /// The description is always an empty string.
        /// </summary>
        public string TileDescription { get; } = string.Empty;

        /// <summary>
        /// The sort position is looked up once per instance from the RemoteAlarm and
        /// AlarmSystemScope keys.
        /// </summary>
        public int SortIndex { get; } = Core.Contracts.TileviewDefinition.GetSortindex("RemoteAlarm", "AlarmSystemScope");

        public RemoteAlarmTileViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        public string MenuOpenString => Resources.MenuOpenString;
        public string Loading => Resources.Loading;
        public bool IsEnabled => true;
        /// <summary>
        /// The command is created on first read and then reused, so every read returns the same
        /// instance.
        /// </summary>
        public ICommand OpenCommand => this.openCommand ?? (this.openCommand = new RelayCommand(ignored =>
        {
            this.navigationRequestPerformer.PerformNavigation("RemoteAlarmListView", "MiddleRegion", null, false);
        }, true));

        public bool IsFinished => true;
        public string TileName => Resources.RemoteAlarmListView;
        public string IconResourceKey => "SelsatiaIconMediaOutgoingCall";
    }
}

/*
 * Supplies a dashboard tile in the alarm system area which, when opened, navigates to the I/O
 * configuration list view in the middle region. Its name, icon and sort position are fixed or read
 * from resources and a tile definition lookup, and it always reports itself enabled and finished.
 */
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Universal;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    public class IoConfigTileViewModel : BindableBase, ITileViewModel, INotifyPropertyChanged
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        private RelayCommand openCommand;

        public string TileDescription { get; } = string.Empty;

        /// <summary>
        /// Looked up once when the instance is created, keyed by the tile and scope names.
        /// </summary>
        public int SortIndex { get; } = TileviewDefinition.GetSortindex("IoConfiguration", "AlarmSystemScope");

        public IoConfigTileViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        public string MenuOpenString => Resources.MenuOpenString;
        public string Loading => Resources.Loading;

        public bool IsEnabled => true;

        /// <summary>
        /// Created on first access and then cached, so every binding gets the same instance; the
        /// command parameter is ignored.
        /// </summary>
        public ICommand OpenCommand => openCommand ?? (openCommand = new RelayCommand((ignored) =>
        {
            // Passes no id object, so the list view opens without a preselected item.
            navigationRequestPerformer.PerformNavigation("IoConfigListView", "MiddleRegion", (IIdObject)null, false);
        }, true));

        public bool IsFinished => true;

        public string TileName => Resources.AlarmIoConfigListView;

        public string IconResourceKey => "SelsatiaIconDeviceIOModul";
    }
}
